/*
 * Holds the details of a confirmed parking booking: customer, vehicle, payment method and masked
 * card, product, price and period.
 */
using System;

namespace IxdaLix.Services.Models
{
    public class ConfirmedParking
    {
        public string Iata { get; set; }

        public string AddressLine1 { get; set; }

        public string Email { get; set; }

        public string Firstname { get; set; }

        public string VehicleRegistrationNumber { get; set; }

        public string Language { get; set; }

        public string LastName { get; set; }

        public string MaskedPan { get; set; }

        public string MembershipNumber { get; set; }

        public string MobilePhone { get; set; }

        public string PaymentMethodType { get; set; }

        public string ProductReference { get; set; }

        public string ReturnUrl { get; set; }

        public double Price { get; set; }

        /// <summary>
        /// ProductId is a double here, while Parking and ParkingBooking hold it as a long.
        /// </summary>
        public double ProductId { get; set; }

        public DateTime From { get; set; }

        public DateTime To { get; set; }

        /// <summary>
        /// ErrorMessage sits alongside the booking values in the same object rather than in a
        /// separate result type.
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
