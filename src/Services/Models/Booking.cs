/*
 * Describes a booking as a tree of plain value holders. Booking carries customer, timing, payment
 * and status data. Items splits the contents into parking and extra lists, and each ParkingBooking
 * points to a CarPark with its transfers. Nothing here computes or validates the values.
 */
using System;
using System.Collections.Generic;
using IxdaLix.ViewModels;

namespace IxdaLix.Services.Models
{
    public class Booking
    {
        public string Guid { get; set; }

        public string ProductName { get; set; }

        public string Icon { get; set; }

        public double Price { get; set; }

        public string Reference { get; set; }

        /// <summary>
        /// The arrival date is a DateTimeOffset while its time of day is a separate string, so the
        /// two must be read together; the departure pair works the same way.
        /// </summary>
        public DateTimeOffset ArrivalDate { get; set; }

        public string ArrivalTime { get; set; }

        public DateTimeOffset DepartureDate { get; set; }

        public string DepartureTime { get; set; }

        /// <summary>
        /// From and To are plain DateTime values with no offset, unlike the arrival and departure
        /// dates above.
        /// </summary>
        public DateTime From { get; set; }

        public DateTime To { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string MobilePhone { get; set; }

        public string VehicleRegistrationNumber { get; set; }

        public string MembershipNumber { get; set; }

        public bool Paid { get; set; }

        public bool CanCancel { get; set; }

        public string CanCancelMessage { get; set; }

        public string Status { get; set; }

        public string AirportName { get; set; }

        public string AirportCode { get; set; }

        public Items Items { get; set; }

        public string TransactionId { get; set; }

        public string MaskedPan { get; set; }

        public string RecieptLink { get; set; }
    }

    public class Items
    {
        public List<ParkingBooking> Parkings { get; set; }

        public List<Extra> Extras { get; set; }
    }

public class ParkingBooking
    {
        /// <summary>
        /// Amounts here are whole numbers, while Booking.Price is a double, so combining them needs
        /// a conversion.
        /// </summary>
        public long Amount { get; set; }

        public long OriginalAmount { get; set; }

        public bool IsCancelled { get; set; }

        public long ProductId { get; set; }

        public CarPark CarPark { get; set; }
    }

    public class CarPark
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public string MapImageUrl { get; set; }

        public List<Transfer> Transfers { get; set; }

        public string AddressLine { get; set; }
    }
}
