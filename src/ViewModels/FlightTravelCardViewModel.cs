using System.Linq;
using IxdaLix.Enums;
using IxdaLix.Extensions;
using IxdaLix.Models;

namespace IxdaLix.ViewModels
{
    /// <summary>
    /// One followed flight as a card: the end of the trip the travel's context is about (the
    /// departure for a travel, the arrival for a pickup), its time and status, gate or belt. Throws
    /// when the flight has no flight number or no date for that end.
    /// </summary>
    public class FlightTravelCardViewModel : TravelCardBaseViewModel
    {
        public FlightTravelCardViewModel(Travel travel)
        {
            Travel = travel;
            var flight = travel.Flight;
            Status = new TravelStatusViewModel(flight);
            IsTravel = travel.TravelContext.ToDirection() == Direction.Departure;

            var firstFlightId = flight.FlightIds.First();
            Airline = firstFlightId.AirlineName;
            FlightId = firstFlightId.FlightId;
            FlightName = $"{FlightId} {Airline}";
            // Codeshare numbers of the same leg.
            SecondFlightName = string.Join(", ", flight.FlightIds.Skip(1).Select(f => f.FlightId));
            SecondFlightNameVisible = SecondFlightName.IsPresent();

            var localDate = IsTravel ? flight.Departure.FlightDepartureDateLocal.Value : flight.Arrival.FlightArrivalDateLocal.Value;
            TravelDate = localDate;
            Date = localDate.HumanIfTodayOrTomorrow("ddd d. MMM");
            Time = localDate.GetFormattedTime();
            FullDate = localDate.GetFormattedFullDate();

            DepartureArrivalStatus = IsTravel ? Status.DepartureStatus : Status.ArrivalStatus;
            HasDepartureArrivalStatus = DepartureArrivalStatus.IsPresent();
            IsScheduleChanged = IsTravel ? Status.IsDepartureScheduleChanged : Status.IsArrivalScheduleChanged;
            IsTimeReplaced = IsTravel ? Status.IsDepartureTimeReplaced : Status.IsArrivalTimeReplaced;
            IsNewTime = IsTravel ? Status.IsDepartureNewTime : Status.IsArrivalNewTime;
            StatusDate = IsTravel ? Status.StatusDepartureDate : Status.StatusArrivalDate;
            GateBelt = IsTravel ? Status.GateWithEmpty : Status.BeltWithEmpty;
            GateBeltStatus = IsTravel ? Status.GateStatusWithEmpty : Status.BeltStatusWithEmpty;
        }

        public Travel Travel { get; }

        public TravelStatusViewModel Status { get; }

        public bool IsTravel { get; }

        public string Airline { get; }

        public string FlightId { get; }

        public string FlightName { get; }

        public string SecondFlightName { get; }

        public bool SecondFlightNameVisible { get; }

        public string Date { get; }

        public string Time { get; }

        public string FullDate { get; set; }

        public string DepartureArrivalStatus { get; }

        public bool HasDepartureArrivalStatus { get; }

        public bool IsScheduleChanged { get; }

        public bool IsTimeReplaced { get; }

        public bool IsNewTime { get; }

        public string StatusDate { get; }

        public string GateBelt { get; }

        public string GateBeltStatus { get; }
    }
}
