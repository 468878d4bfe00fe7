/*
 * Describes optional add-ons: an Extra groups priced OfferLine entries with their limits and
 * flags, and ExtraDTO pairs an extra's id with a chosen list of offer lines.
 */
using System.Collections.Generic;

namespace IxdaLix.Services.Models
{
    public class Extra
    {
        public bool Active { get; set; }

        public double Airport { get; set; }

        public bool CanAmend { get; set; }

        public bool CanCancel { get; set; }

        public string Description { get; set; }

        public string Id { get; set; }

        public bool IsPerPassenger { get; set; }

        public string Logo { get; set; }

        public string LongDescription { get; set; }

        public double MaxQuantity { get; set; }

        public string Name { get; set; }

        public List<OfferLine> OfferLines { get; set; }

        public double Priority { get; set; }

        public double Terminal { get; set; }
    }

    public class ExtraDTO
    {
        /// <summary>
        /// Stores both arguments as given; the list is kept by reference, so later changes to it
        /// show through Offers.
        /// </summary>
        public ExtraDTO(string id, List<OfferLine> offers)
        {
            Id = id;
            Offers = offers;
        }
        public string Id { get; set; }

        public List<OfferLine> Offers { get; set; }
    }

    public class OfferLine
    {
        public bool Active { get; set; }

        public string Description { get; set; }

        public string Id { get; set; }

        public bool Mandatory { get; set; }

        public double MaxQuantity { get; set; }

        public string Name { get; set; }

        public double Price { get; set; }

        /// <summary>
        /// OverridePrices sits beside the single Price, with no rule in this class choosing between
        /// them.
        /// </summary>
        public List<double> OverridePrices { get; set; }

        public double PriceBasis { get; set; }

        public double PricePerUnit { get; set; }

        public double Priority { get; set; }

        public double Terminal { get; set; }

        public long Quantity { get; set; }

        /// <summary>
        /// Formats PricePerUnit after a fixed kr prefix using the current culture's number format;
        /// 150 gives "kr 150", and 99.5 gives "kr 99,5" under a comma-decimal culture.
        /// </summary>
        public string NOPrice => $"kr {PricePerUnit}";
    }
}
