/*
 * Describes one bookable parking product. Parking carries availability, sold-out and promotion
 * flags, several prices, extras and transfers. It may also carry an UpsaleResult holding an
 * upgrade offer with its own prices and ids. Transfer holds transfer method, frequency and time as
 * text.
 */
using System.Collections.Generic;

namespace IxdaLix.Services.Models
{
    public class Parking
    {
        public string AvailabilityKey { get; set; }

        public string CarParkName { get; set; }

        public string Description { get; set; }

        public bool DisplaySoldOut { get; set; }

        public List<Extra> Extras { get; set; }

        public string Image { get; set; }

        public bool IsPromotionCodeApplied { get; set; }

        public bool IsPromotionCodeValid { get; set; }

        public bool IsSoldOut { get; set; }

        public string MapImageUrl { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// OriginalPrice, Price and OldPrice are held side by side; nothing in this class derives
        /// one from another.
        /// </summary>
        public double OriginalPrice { get; set; }

        public double Price { get; set; }

        public double OldPrice { get; set; }

        public long ProductId { get; set; }

        public List<Transfer> Transfers { get; set; }

        public UpsaleResult UpsaleResult { get; set; }
    }

    public class Transfer
    {
        public string TransferFrequency { get; set; }

        public string TransferMethod { get; set; }

        public string TransferTime { get; set; }
    }

    public class UpsaleResult
    {
        public double BookingFee { get; set; }

        public string BookingFeeDescription { get; set; }

        public double FixedPrice { get; set; }

        public double NetUpgradePrice { get; set; }

        /// <summary>
        /// Ids in UpsaleResult are doubles, while Parking.ProductId is a long, so matching them
        /// needs a conversion.
        /// </summary>
        public double OriginalCarParkId { get; set; }

        public double OriginalPrice { get; set; }

        public double OriginalProductId { get; set; }

        public string PriceDisplayType { get; set; }

        public string PricingModel { get; set; }

        public double Terminal { get; set; }

        public double TotalPrice { get; set; }

        public double TotalUpgradePrice { get; set; }

        public string UpgradeType { get; set; }

        public double UpsaleCarParkId { get; set; }

        public double UpsellId { get; set; }
    }
}
