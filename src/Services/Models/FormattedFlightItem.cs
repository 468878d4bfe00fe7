using System;
using System.Collections.Generic;

namespace IxdaLix.Services.Models
{
    /// <summary>
    /// One flight leg as the flight API formats it. UTC times (FlightDepartureDate, StatusTime...)
    /// sit beside the same times in the airport's local time (the *Local members).
    /// </summary>
    public class FormattedFlightItem
    {
        public string Id { get; set; }

        public List<FlightIdItem> FlightIds { get; set; }

        public FlightDepartureItem Departure { get; set; }

        public FlightArrivalItem Arrival { get; set; }

        public FlightAirportMetadata DepartureMetadata { get; set; }

        public FlightAirportMetadata ArrivalMetadata { get; set; }

        public string FlightStatus { get; set; }

        public DateTime? FlightStatusTimeLocal { get; set; }

        public bool IsDelayed { get; set; }

        public bool IsDomestic { get; set; }
    }

    public class FlightIdItem
    {
        public string AirlineIata { get; set; }

        public string AirlineName { get; set; }

        public string FlightId { get; set; }
    }

    public class FlightDepartureItem
    {
        public string AirportIata { get; set; }

        public string AirportName { get; set; }

        public DateTime? FlightDepartureDate { get; set; }

        public DateTime? FlightDepartureDateLocal { get; set; }

        public string StatusCode { get; set; }

        public string StatusCodeDescription { get; set; }

        public DateTime? StatusTime { get; set; }

        public DateTime? StatusTimeLocal { get; set; }

        public bool IsDepartured { get; set; }

        public bool IsDelayed { get; set; }

        public GateItem Gate { get; set; }

        public string[] CheckInZones { get; set; }
    }

    public class FlightArrivalItem
    {
        public string AirportIata { get; set; }

        public string AirportName { get; set; }

        public DateTime? FlightArrivalDate { get; set; }

        public DateTime? FlightArrivalDateLocal { get; set; }

        public string StatusCode { get; set; }

        public string StatusCodeDescription { get; set; }

        public DateTime? StatusTime { get; set; }

        public DateTime? StatusTimeLocal { get; set; }

        public bool IsArrived { get; set; }

        public bool IsDelayed { get; set; }

        public BeltItem Belt { get; set; }
    }

    public class BeltItem
    {
        public string Belt { get; set; }

        public string Status { get; set; }

        public string StatusDescription { get; set; }
    }

    public class FlightAirportMetadata
    {
        public string Iata { get; set; }

        public string Name { get; set; }

        public string NameCompact { get; set; }

        public bool International { get; set; }

        public FlightPlaceName City { get; set; }

        public FlightPlaceName Country { get; set; }
    }

    public class FlightPlaceName
    {
        public string Name { get; set; }
    }
}
