/*
 * Request for reserving a parking product. It carries the availability key, product and upsale
 * ids, period as strings, customer details, payment and marketing choices, and chosen extras
 * wrapped in ExtraRequest.
 */
using System.Collections.Generic;
using IxdaLix.ViewModels;

namespace IxdaLix.Services.Models
{
    public class ReserveParkingDTO
    {
        public string AvailabilityKey { get; set; }

        public string AccessToken { get; set; }

        public string Language { get; set; }

        public string ReturnUrl { get; set; }

        public string Iata { get; set; }

        /// <summary>
        /// These two members have fixed values and no setter, so every instance reports the same
        /// client and booking system.
        /// </summary>
        public string PurchasingClient => "ixdalix";

        public string BookingSystem => "aeroparker";

        public long ProductId { get; set; }

        public string ProductName { get; set; }

        /// <summary>
        /// From and To are strings here, unlike the DateTime values on ConfirmedParking, so the
        /// caller decides their format.
        /// </summary>
        public string From { get; set; }

        public string To { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string VehicleRegistrationNumber { get; set; }

        public string PromotionCode { get; set; }

        public bool SavePayment { get; set; }

        public string PaymentId { get; set; }

        public string Phone { get; set; }

        public bool ConsentToMarketing { get; set; }

        /// <summary>
        /// The three upsale members are independent properties, so the caller must set them
        /// consistently.
        /// </summary>
        public long OriginalProductId { get; set; }

        public long UpsaleProductId { get; set; }

        public bool UpsalePurchase { get; set; }

        public ExtraRequest ExtraRequest { get; set; }
    }

    public class ExtraRequest
    {
        public List<Extra> Extras { get; set; }
    }
}
