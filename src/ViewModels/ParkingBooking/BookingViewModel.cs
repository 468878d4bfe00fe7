using System;
using System.Collections.Generic;
using System.Linq;
using IxdaLix.Extensions;
using IxdaLix.Services.Models;

namespace IxdaLix.ViewModels.ParkingBooking
{
    /// <summary>
    /// A parking booking as my parkings shows it.
    /// </summary>
    public class BookingViewModel
    {
        /// <summary>
        /// For the JSON copy kept in Settings.OldParking.
        /// </summary>
        public BookingViewModel()
        {
        }

        public BookingViewModel(Booking booking)
        {
            Guid = booking.Guid;
            Reference = booking.Reference;
            ProductName = booking.ProductName;
            Price = booking.Price;
            From = booking.From;
            To = booking.To;
            AirportIata = booking.AirportCode;
            AirportName = booking.AirportName;
            FirstName = booking.FirstName;
            LastName = booking.LastName;
            Email = booking.Email;
            MobilePhone = booking.MobilePhone;
            VehicleRegistrationNumber = booking.VehicleRegistrationNumber;
            MaskedPan = booking.MaskedPan;
            CanCancel = booking.CanCancel;
            CanCancelMessage = booking.CanCancelMessage;
            IsCanceled = booking.Items?.Parkings?.Any(p => p.IsCancelled) == true;
            Extras = booking.Items?.Extras.OrEmptyIfNull()
                .SelectMany(extra => extra.OfferLines.OrEmptyIfNull().Select(offer => new OfferlineViewmodel(offer, extra.Logo, extra.Id)))
                .ToList() ?? new List<OfferlineViewmodel>();
        }

        public string Guid { get; set; }

        public string Reference { get; set; }

        public string ProductName { get; set; }

        public double Price { get; set; }

        public DateTime From { get; set; }

        public DateTime To { get; set; }

        public string AirportIata { get; set; }

        public string AirportName { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string MobilePhone { get; set; }

        public string VehicleRegistrationNumber { get; set; }

        public string MaskedPan { get; set; }

        public bool CanCancel { get; set; }

        public string CanCancelMessage { get; set; }

        public bool IsCanceled { get; set; }

        public List<OfferlineViewmodel> Extras { get; set; }

        public string FullName => FirstName + " " + LastName;

        /// <summary>
        /// The same forms the summary page writes for the new booking, so the two compare equal
        /// when nothing changed.
        /// </summary>
        public string FormattedFrom => From.GetFormattedShortDate();

        public string FormattedTo => To.GetFormattedShortDate();

        public string PriceFormatted => $"kr {Price},-";

        /// <summary>
        /// Only a booking that has not started yet can be changed or cancelled.
        /// </summary>
        public bool CanChangeBooking => !IsCanceled && From > DateTime.Now;

        public bool CanCancelBooking => CanCancel && CanChangeBooking;
    }
}
