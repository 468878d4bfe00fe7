/*
 * Turns one FormattedFlightItem, which may be null, into the strings, flags and colour that a
 * flight status view binds to. Every property is recomputed on read from the single stored flight.
 * The clock-based values therefore shift with DateTime.UtcNow between reads. Has and ShouldShow
 * flags gate the text, while the WithEmpty, Short and Accessibility variants reuse the same checks
 * with a "-" or spoken fallback. A null flight yields placeholder text such as "-". A non-null
 * flight must carry non-null Departure and Arrival, which many members dereference directly.
 */
using IxdaLix.Resources.Strings;
using IxdaLix.Services.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Text;
using System.Linq;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using Microsoft.Maui.Graphics;

namespace IxdaLix.ViewModels
{
    public class TravelStatusViewModel : ObservableObject
    {
        readonly FormattedFlightItem _flight;
        public TravelStatusViewModel(FormattedFlightItem flight)
        {
            _flight = flight;
        }

        /// <summary>
        /// The plane flags split the trip. The departure image appears once the flight has
        /// departed, and the arrival image until it has arrived. The midair image appears at all
        /// times except between departing and arriving.
        /// </summary>
        public bool DeparturePlaneImage => _flight is not null && _flight.Departure.IsDepartured;

        public bool MidairPlaneImage => _flight is not null && (!_flight.Departure.IsDepartured || _flight.Arrival.IsArrived);

        public bool ArrivalPlaneImage => _flight is not null && !_flight.Arrival.IsArrived;

        public string GateStatus => ResolveGateStatus();
        public string BeltStatus => ResolveBeltStatus();
        public string GateStatusWithEmpty => ResolveGateStatusShort();
        public string BeltStatusWithEmpty => ResolveBeltStatusShort();
        /// <summary>
        /// Gate and check-in apply only before departure; the belt applies only after arrival and
        /// only when a belt number exists.
        /// </summary>
        public bool ShouldShowGateAndCheckIn => _flight is not null && !_flight.Departure.IsDepartured;
        public string CheckIn => FormatedCheckIn();
        public string Gate => FormattedGate();
        public string GateWithEmpty => FormattedGateWithEmpty();
        public string GateShort => ShortGate();
        public string Belt => FormattedBelt();
        public bool ShouldShowBelt => _flight is not null && _flight.Arrival.IsArrived && HasBelt;
        public string BeltWithEmpty => FormattedBeltWithEmpty();
        public string BeltShort => ShortBelt();
        /// <summary>
        /// Delay flags are dropped once the flight has arrived, so a landed flight no longer
        /// reports a delay on either side.
        /// </summary>
        public bool DepartureIsDelayed => _flight is not null && _flight.Departure.IsDelayed && !_flight.Arrival.IsArrived;
        public bool ArrivalIsDelayed => _flight is not null && _flight.Arrival.IsDelayed && !_flight.Arrival.IsArrived;
        public bool HasGate => _flight is not null && _flight.Departure.Gate is not null && !string.IsNullOrEmpty(_flight.Departure.Gate.Gate);
        public bool HasBelt => _flight is not null && _flight.Arrival.Belt is not null && !string.IsNullOrEmpty(_flight.Arrival.Belt.Belt);
        public bool HasCheckIn => _flight is not null && _flight.Departure.CheckInZones is not null && _flight.Departure.CheckInZones.Length > 0;
        public bool HasGateStatus => _flight is not null && _flight.Departure.Gate is not null && !string.IsNullOrEmpty(_flight.Departure.Gate.Status);
        public bool HasBeltStatus => _flight is not null && _flight.Arrival.Belt is not null && !string.IsNullOrEmpty(_flight.Arrival.Belt.Status);

        public bool ShouldShowGateStatus => _flight is not null && !_flight.Departure.IsDepartured && HasGateStatus;

        /// <summary>
        /// Shows gate status only when no departure status code exists, whether or not the flight
        /// has left.
        /// </summary>
        public bool ShouldShowGateStatusWhenNoDepartureStatus => _flight is not null && !HasDepartureStatus && HasGateStatus;

        public bool ShouldShowBeltStatus => _flight is not null && _flight.Arrival.IsArrived && HasBeltStatus;

        /// <summary>
        /// Property pattern: true only when DepartureMetadata is present and marked international;
        /// a null flight or missing metadata gives false.
        /// </summary>
        public bool ShouldShowCheckinGateNotAvailableForInternationalStatus => _flight?.DepartureMetadata is {International: true };
            
        /// <summary>
        /// Unlike the check-in variant, ArrivalMetadata is read without a null check, so a non-null
        /// flight must carry it.
        /// </summary>
        public bool ShouldShowBeltNotAvailableForInternationalStatus => _flight is not null && _flight.ArrivalMetadata.International && _flight.Departure.IsDepartured;

        /// <summary>
        /// Negation of ShouldHaveDeparted, so it is true for a null flight.
        /// </summary>
        public bool ShouldShowTimeUntilDeparture => !ShouldHaveDeparted();

        public bool ShouldShowTimeUntilArrival => _flight is not null && _flight.Departure.IsDepartured && !_flight.Arrival.IsArrived;

        /// <summary>
        /// Shows "-" when the view model was built with a null flight.
        /// </summary>
        public string TimeUntilDeparture => _flight is not null && _flight.Departure.IsDepartured ? Strings.FlightPage_Status_Departed : ResolveTimeUntil(departure);

        /// <summary>
        /// Before departure or after arrival, this shows Landed once arrived and otherwise a
        /// countdown. While airborne, it shows Landing once the arrival time has passed without an
        /// arrival. Example: departed, arrival time 20 minutes ago, not yet arrived gives
        /// FlightPage_Status_Landing.
        /// </summary>
        public string TimeUntilArrival
        {
            get
            {
                if (ShouldShowTimeUntilArrival is false)
                {
                    return _flight is not null && _flight.Arrival.IsArrived ? Strings.FlightPage_Status_Landed : ResolveTimeUntil(arrival);
                }
                else
                {
                    return ShouldHaveArrivedButHasNot() ? Strings.FlightPage_Status_Landing : ResolveTimeUntil(arrival);
                }
            }
        }

        public string Duration => FormatedDuration();

        public string DepartureAirport => _flight?.Departure?.AirportName;
        public string DepartureIata => _flight?.Departure?.AirportIata;
        public string FormattedDepartureAirport => GetFormattedDepartureAirport();
        public string ArrivalAirport => _flight?.Arrival?.AirportName;
        public string ArrivalIata => _flight?.Arrival?.AirportIata;
        public DateTime? DepartureDate => _flight?.Departure?.FlightDepartureDateLocal;
        public DateTime? ArrivalDate => _flight?.Arrival?.FlightArrivalDateLocal;
        /// <summary>
        /// Prefers the status time over the scheduled local time, both as HH:mm. An absent
        /// StatusTimeLocal prints as an empty string, which the whitespace test treats as missing.
        /// A null flight gives "-".
        /// </summary>
        public string StatusDepartureDate => _flight is null ? "-" : !string.IsNullOrWhiteSpace(_flight.Departure?.StatusTimeLocal?.ToString()) ? _flight.Departure?.StatusTimeLocal?.ToString("HH\\:mm") : DepartureDate?.ToString("HH\\:mm");
        public string StatusArrivalDate => _flight is null ? "-" : !string.IsNullOrWhiteSpace(_flight.Arrival?.StatusTimeLocal?.ToString()) ? _flight.Arrival?.StatusTimeLocal?.ToString("HH\\:mm") : ArrivalDate?.ToString("HH\\:mm");
        /// <summary>
        /// Compares local calendar dates only; when both dates are null they count as the same day.
        /// </summary>
        public bool IsDifferentDays => DepartureDate?.Date != ArrivalDate?.Date;
        /// <summary>
        /// A status code made only of whitespace counts as no status.
        /// </summary>
        public bool HasDepartureStatus => _flight?.Departure?.StatusCode?.Trim() is { Length: > 0 };
        public bool HasArrivalStatus => _flight?.Arrival?.StatusCode?.Trim() is { Length: > 0 };
        public string DepartureStatus => _flight?.Departure?.StatusCodeDescription;
        public string ArrivalStatus => _flight?.Arrival?.StatusCodeDescription;
        /// <summary>
        /// Status codes are compared case-sensitively against single letters; a null flight or code
        /// gives false.
        /// </summary>
        public bool DepartureIsCancelled => "C".Equals(_flight?.Departure?.StatusCode);
        public bool ArrivalIsCancelled => "C".Equals(_flight?.Arrival?.StatusCode);
        /// <summary>
        /// True for code "E", or for any status code whose shown time differs from the scheduled
        /// one. For example, scheduled 14:05 with status time 14:40 compares "14:40" with "14:05"
        /// and gives true.
        /// </summary>
        public bool IsDepartureNewTime => "E".Equals(_flight?.Departure?.StatusCode) || HasDepartureStatus && !string.Equals(StatusDepartureDate, DepartureDate?.ToString("HH\\:mm"));
        public bool IsArrivalNewTime => "E".Equals(_flight?.Arrival?.StatusCode) || HasArrivalStatus && !string.Equals(StatusArrivalDate, ArrivalDate?.ToString("HH\\:mm"));
        public bool IsDepartureScheduleChanged => DepartureIsCancelled || DepartureIsDelayed;
        public bool IsArrivalScheduleChanged => ArrivalIsCancelled || ArrivalIsDelayed;
        /// <summary>
        /// True when a new time, a cancellation or a delay applies to that side.
        /// </summary>
        public bool IsDepartureTimeReplaced => IsDepartureNewTime || IsDepartureScheduleChanged;
        public bool IsArrivalTimeReplaced => IsArrivalNewTime || IsArrivalScheduleChanged;
        public string BeltAccessibility => HasBelt ? Strings.FlightPage_BaggageBeltLong + BeltShort : Strings.FlightPage_Belt_NoInfo_Accessible;
        public string GateAccessibility => HasGate ? Strings.FlightPage_Gate + GateShort : Strings.FlightPage_Gate_NoInfo_Accessible;
        public string CheckInAccessibility => HasCheckIn ? Strings.FlightPage_CheckIn_Accessibility + CheckIn : Strings.FlightPage_CheckIn_NoInfo_Accessible;
        public string TimeUntilDepartureAccessibility => _flight is not null ? Strings.FlightPage_Status_UntilDeparture + " " + TimeUntilDeparture : Strings.FlightPage_Status_UntilDeparture_NoInfo_Accessible;
        public string TimeUntilArrivalAccessibility => _flight is not null ? Strings.FlightPage_Status_UntilArrival + " " + TimeUntilArrival : Strings.FlightPage_Status_UntilArrival_NoInfo_Accessible;
        public string StatusArrivalDateAccessibility => _flight is not null ? Strings.FlightPage_Status_Arrival + " " + StatusArrivalDate : Strings.FlightPage_Status_Arrival_NoInfo_Accessible;
        /// <summary>
        /// Relies on FormatedDuration returning exactly "-" when either scheduled date is missing.
        /// </summary>
        public string DurationAccessibility => !Duration.Equals("-") ? Strings.FlightPage_Status_Duration_Accessible + " " + Duration : Strings.FlightPage_Status_Duration_NoInfo_Accessible;
        /// <summary>
        /// The time used for countdowns is the status time when the code is "E", otherwise the
        /// scheduled time. These non-local values are measured against DateTime.UtcNow in
        /// ResolveTimeUntil and ShouldHaveArrivedButHasNot.
        /// </summary>
        DateTime? departure => "E".Equals(_flight?.Departure?.StatusCode) ? _flight?.Departure?.StatusTime : _flight?.Departure?.FlightDepartureDate;
        DateTime? arrival => "E".Equals(_flight?.Arrival?.StatusCode) ? _flight?.Arrival?.StatusTime : _flight?.Arrival?.FlightArrivalDate;
        public string FlightStatus => ResolveFlightStatus();
        public Color FlightStatusColor => ResolveFlightStatusColor();
        public bool HasFlightStatus => HasFlightStatusThatIsNotDeparted();

        private bool ShouldHaveArrivedButHasNot()
        {
            if (_flight is null)
                return false;
            // A missing arrival time makes the lifted comparison false, so no landing state is
            // reported.
            return arrival?.Subtract(DateTime.UtcNow).TotalMinutes < 0;
        }
        private string ShortGate() => HasGate ? _flight.Departure.Gate.Gate : "-";
        private string FormattedGate() => HasGate ? string.Join(" ", Strings.FlightPage_Gate, _flight.Departure.Gate.Gate) : string.Empty;
        private string FormattedGateWithEmpty() => HasGate ? string.Join(" ", Strings.FlightPage_Gate, _flight.Departure.Gate.Gate) : "-";
        /// <summary>
        /// Joins all check-in zones with "/", so ["A","B"] becomes "A/B".
        /// </summary>
        private string FormatedCheckIn() => HasCheckIn ? string.Join("/", _flight.Departure.CheckInZones) : "-";
        private string FormattedBelt() => HasBelt ? string.Join(" ", Strings.FlightPage_BaggageBelt, _flight.Arrival.Belt.Belt) : string.Empty;
        private string FormattedBeltWithEmpty() => HasBelt ? string.Join(" ", Strings.FlightPage_BaggageBelt, _flight.Arrival.Belt.Belt) : "-";
        public string ShortBelt() => HasBelt ? _flight?.Arrival?.Belt?.Belt : "-";
        private string GetFormattedDepartureAirport() => $"{_flight?.Departure?.AirportName} - ";

        private bool ShouldHaveDeparted()
        {
            // When Departure exists, its IsDepartured flag alone decides, without looking at the
            // clock.
            if (_flight?.Departure is not null)
                return _flight.Departure.IsDepartured;
            
            return departure is not null && departure?.Subtract(DateTime.UtcNow).TotalMinutes < 0;
        }

        /// <summary>
        /// The long forms fall back to a single space and the Short forms to "-" when the gate or
        /// belt has no status description.
        /// </summary>
        private string ResolveGateStatus() => _flight?.Departure?.Gate?.StatusDescription ?? " ";
        private string ResolveBeltStatus() => _flight?.Arrival?.Belt?.StatusDescription ?? " ";
        private string ResolveGateStatusShort() => _flight?.Departure?.Gate?.StatusDescription ?? "-";
        private string ResolveBeltStatusShort() => _flight?.Arrival?.Belt?.StatusDescription ?? "-";

        private bool IsCancelled()
            => DepartureIsCancelled || ArrivalIsCancelled;

        private bool HasFlightStatusThatIsNotDeparted()
        {
            // Without flight status text there is nothing to show.
            if (string.IsNullOrEmpty(_flight?.FlightStatus))
                return false;
            
            // With a departure status code but none yet for arrival, the status counts only when
            // the flight is cancelled; every other case with status text counts.
            if (!string.IsNullOrEmpty(_flight?.Departure?.StatusCode) || "D".Equals(_flight?.Departure?.StatusCode))
            {
                if (string.IsNullOrEmpty(_flight?.Arrival?.StatusCode))
                    return IsCancelled();
            }

            return true;
        }

        private Color ResolveFlightStatusColor()
        {
            if (_flight is null)
                return AlrevelColors.alrevel_white;

            // Delay is checked before cancellation, so a flight flagged both delayed and cancelled
            // gets AlrevelVarselGul rather than the cancellation colour.
            if (_flight.IsDelayed)
                return AlrevelColors.AlrevelVarselGul;

            if (IsCancelled())
                return AlrevelColors.alrevel_varselRod;

            return AlrevelColors.alrevel_white;
        }

        private string ResolveFlightStatus()
        {
            if (_flight is null)
                return string.Empty;
            
            // Appends the local status time as HH:mm after the status text. Without that time it
            // returns the text alone, or a fixed English fallback when the text is null.
            if (_flight.FlightStatusTimeLocal is not null)
                return string.Format("{0} {1}", _flight.FlightStatus, _flight.FlightStatusTimeLocal?.ToString("HH\\:mm"));

            return _flight.FlightStatus ?? "Flight status";
        }

        private string FormatedDuration()
        {
            // Duration uses scheduled times only and ignores status-time updates.
            DateTime? departureDate = _flight?.Departure?.FlightDepartureDate;
            DateTime? arrivalDate = _flight?.Arrival?.FlightArrivalDate;

            if (departureDate is null || arrivalDate is null) 
                return "-";
            
            TimeSpan diff = arrivalDate.Value - departureDate.Value;

            // Under an hour, "N0" rounds the total minutes, so 44.6 minutes gives "45 min".
            if (diff.TotalMinutes < 60) 
                return (diff.TotalMinutes.ToString("N0") + " min").ToLower();
            
            // Whole hours: 2 h 0 min gives "2 " plus Date_Hours, while 1 h gives Date_Hour; the
            // result is lower-cased.
            if (diff.Minutes == 0)
            {
                string hoursAmount = diff.Hours.ToString("N0");
                return (diff.Hours > 1
                        ? hoursAmount + " " + Strings.Date_Hours
                        : hoursAmount + " " + Strings.Date_Hour).ToLower();
            }
            // Mixed hours and minutes: 2 h 30 min formats %h and %m as 2, then Date_h, then "30
            // min".
            var durationStringBuilder = new StringBuilder();
            durationStringBuilder.AppendFormat("{0:%h} {1} ", diff, Strings.Date_h);
            if (diff.TotalMinutes % 60 > 0)
                durationStringBuilder.AppendFormat("{0:%m} min", diff);
            return durationStringBuilder.ToString().ToLower();
        }
        
        private string ResolveTimeUntil(DateTime? targetTime)
        {
            // No flight or no target time gives "-". A target already in the past also ends at
            // "-", because no branch sets a unit.
            if (_flight == null
            || targetTime == null) 
                return "-";

            string? timeUnit = string.Empty;
            string? smallerTimeUnit = string.Empty;
            int time = 0;
            int smallerTime = 0;

            TimeSpan diff = targetTime.Value.Subtract(DateTime.UtcNow);

            // Whole days: 2 days 5 h gives 2 with Date_Days only. Exactly 1 day 3 h adds the
            // hours, giving 1 Date_Day 3 Date_Hours.
            if (diff.Days > 0)
            {
                time = diff.Days;
                timeUnit = time > 1 ? Strings.Date_Days : Strings.Date_Day;
                if (diff.Days == 1 && diff.Hours > 0)
                {
                    smallerTime = diff.Hours;
                    smallerTimeUnit = smallerTime > 1 ? Strings.Date_Hours : Strings.Date_Hour;
                }
            }
            else if (diff.TotalHours > 1)
            {
                // Between one hour and a day, 2 h 15 min gives 2 with the short Date_h unit in
                // English or Date_Hours otherwise, then 15 with Date_Min. Exactly one hour fails
                // TotalHours > 1 and falls through to the minutes branch as 60.
                time = diff.Hours;
                timeUnit = diff.Minutes > 0 && TranslateExtension.CurrentLanguage().Equals("en")
                    ? Strings.Date_h
                    : time > 1
                        ? Strings.Date_Hours
                        : Strings.Date_Hour;
                if (diff.Minutes > 0)
                {
                    smallerTime = diff.Minutes;
                    smallerTimeUnit = Strings.Date_Min;
                }
            }
            else if (diff.TotalMinutes > 0)
            {
                // Rounds to whole minutes: 40 seconds left gives 1 and 20 seconds gives 0. Outside
                // English, 0 and values above 1 take Date_Minutes.
                time = (int)Math.Round(diff.TotalMinutes);
                timeUnit = TranslateExtension.CurrentLanguage().Equals("en")
                    ? Strings.Date_Min
                    : time > 1 || time == 0
                        ? Strings.Date_Minutes
                        : Strings.Date_Minute;
            }

            if (string.IsNullOrEmpty(timeUnit))
                return "-";

            // Four parts appear only when a smaller unit was set, as in the day-plus-hours and
            // hours-plus-minutes cases.
            return smallerTime == 0
                ? string.Format("{0} {1}", time, timeUnit)
                : string.Format("{0} {1} {2} {3}", time, timeUnit, smallerTime, smallerTimeUnit);
        }
    }
}
