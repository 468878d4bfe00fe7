/*
 * Wraps one OfferLine for display. Selected and CanBeSelected raise change notifications through
 * SetProperty; the other properties do not notify.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using IxdaLix.Services.Models;

namespace IxdaLix.ViewModels.ParkingBooking
{
    public class OfferlineViewmodel : ObservableObject
    {
        public readonly string OfferId;
        public readonly string ExtraId;
        public readonly OfferLine Offer;

        private bool canBeSelected = true;
        private bool selected;

        public bool CanBeSelected { get => canBeSelected; set => SetProperty(ref canBeSelected, value); }

        public OfferlineViewmodel(OfferLine offer, string iconUrl, string extrasID, double? price = null)
        {
            this.Offer = offer;
            Name = offer.Name;
            Icon = iconUrl;
            // An explicit price overrides the line's PricePerUnit; passing null keeps
            // PricePerUnit.
            Price = price ?? offer.PricePerUnit;
            Description = offer.Description;
            OfferId = offer.Id;
            ExtraId = extrasID;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string Icon { get; set; }
        public double Price { get; set; }
        public bool Selected { get => selected; set => SetProperty(ref selected, value); }

        /// <summary>
        /// Price is formatted with the current culture, so 149.5 may read "kr 149.5" or "kr 149,5".
        /// </summary>
        public string NoPrice
        {
            get
            {
                return $"kr {Price}";
            }
        }
    }
}
