/*
 * Builds the display and help text for one flight row in a travel search list from a
 * FormattedFlightItem, seen from either the departure or the arrival side. The constructor copies
 * identity and flight-number fields once, then the TravelContext switch picks the opposite
 * airport, the matching local time and the UTC time, and sets IsArrivalContext. The computed
 * properties read that flag each time and ask the TravelStatusViewModel held in Status for the
 * belt or gate, the status text and the schedule-change flags of the matching side.
 */
using System;
using System.Linq;
using IxdaLix.Constants;
using IxdaLix.Enums;
using IxdaLix.Helpers;
using IxdaLix.Resources.Strings;
using IxdaLix.Services.Models;
using Microsoft.Maui.Graphics;

namespace IxdaLix.ViewModels
{
    public class SearchTravelViewModel
    {
        /// <summary>
        /// Only a null flight is rejected; every other field is read as given, so Arrival and
        /// Departure must be non-null for the context switch below.
        /// </summary>
        public SearchTravelViewModel(FormattedFlightItem flight, TravelContext context) : base()
        {
            if (flight == null)
            {
                throw new ArgumentNullException(nameof(flight));
            }

            Id = flight.Id;

            // With an empty FlightIds list, Airline and FlightId become empty and FlightIdAirline
            // is a single space.
            var firstFlightId = flight.FlightIds.FirstOrDefault();
            Airline = firstFlightId?.AirlineName ?? string.Empty;

            FlightId = firstFlightId?.FlightId ?? string.Empty;
            FlightIdAirline = $"{FlightId} {Airline}";
            Status = new TravelStatusViewModel(flight);

            // A flight with several flight numbers lists only the numbers and drops the airline
            // name.
            if (flight.FlightIds.Count > 1)
            {
                FlightIdAirline = string.Empty;

                foreach (var flightId in flight.FlightIds)
                {
                    FlightIdAirline += $"{flightId.FlightId}, ";
                }

                // Strips the trailing ", " from the last item, so "AB1" and "CD2" give "AB1, CD2".
                FlightIdAirline = FlightIdAirline.Remove(FlightIdAirline.Length - 2);
            }

            // Departure context shows where the flight goes and when it leaves; every other
            // context, not just Arrival, takes the default branch, showing where it came from and
            // when it lands.
            switch (context)
            {
                case TravelContext.Departure:

                    Airport = flight.Arrival.AirportName;
                    AirportCompact = flight.ArrivalMetadata?.NameCompact;
                    Time = flight.Departure.FlightDepartureDateLocal?.ToString(@"HH\:mm") ?? string.Empty;
                    // A missing UTC time falls back to DateTime.MinValue instead of null.
                    UtcScopedDateTime = flight.Departure.FlightDepartureDate ?? DateTime.MinValue;
                    IsArrivalContext = false;
                    SearchIata = flight.Arrival.AirportIata;
                    break;
                default:
                    Airport = flight.Departure.AirportName;
                    AirportCompact = flight.DepartureMetadata?.NameCompact;
                    Time = flight.Arrival.FlightArrivalDateLocal?.ToString(@"HH\:mm") ?? string.Empty;
                    UtcScopedDateTime = flight.Arrival.FlightArrivalDate ?? DateTime.MinValue;
                    IsArrivalContext = true;
                    SearchIata = flight.Departure.AirportIata;
                    break;
            }
        }

        public string Id { get; protected set; }
        public string Time { get; protected set; }
        public string Airline { get; protected set; }
        public string FlightId { get; protected set; }
        public string Airport { get; }
        public string AirportCompact { get; }
        public string FlightIdAirline { get; protected set; }
        public string SearchIata { get; private set; }

        public string BeltGateStatus => IsArrivalContext ? Status.Belt : Status.Gate;

        public string ArrivalDepartureStatus => GetArrivalDepartureStatus();

        /// <summary>
        /// Empty parts still leave their ", " separators in the text.
        /// </summary>
        public string FlightHelpText =>
            $"{Time}, {Airport}, {FlightIdAirline}, {ArrivalDepartureStatus}, {BeltGateStatus}";

        public bool IsArrivalContext { get; set; }

        public bool IsTimeAdjusted => IsArrivalContext ? Status.IsArrivalTimeReplaced : Status.IsDepartureTimeReplaced;

        public bool IsScheduleChanged =>
            IsArrivalContext ? Status.IsArrivalScheduleChanged : Status.IsDepartureScheduleChanged;

        public TravelStatusViewModel Status { get; set; }
        public DateTime UtcScopedDateTime { get; protected set; }

        /// <summary>
        /// Status text is picked in order: the side's own status, with its status time added when
        /// that time differs, then the belt status for arrivals or the gate status for departures,
        /// else an empty string.
        /// </summary>
        private string GetArrivalDepartureStatus()
        {
            if (IsArrivalContext && Status.HasArrivalStatus)
            {
                return Status.IsArrivalNewTime
                    ? $"{Status.ArrivalStatus} {Status.StatusArrivalDate}"
                    : Status.ArrivalStatus;
            }

            if (!IsArrivalContext && Status.HasDepartureStatus)
            {
                return Status.IsDepartureNewTime
                    ? $"{Status.DepartureStatus} {Status.StatusDepartureDate}"
                    : Status.DepartureStatus;
            }

            if (IsArrivalContext)
            {
                return Status.ShouldShowBeltStatus ? Status.BeltStatus : string.Empty;
            }

            if (!IsArrivalContext)
            {
                // A departure also shows its gate status when it has no departure status of its
                // own, even after take-off.
                return Status.ShouldShowGateStatus || Status.ShouldShowGateStatusWhenNoDepartureStatus
                    ? Status.GateStatus
                    : string.Empty;
            }

            return string.Empty;
        }
    }
}
