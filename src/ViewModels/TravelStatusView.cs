/*
 * Turns one FormattedFlightItem, which may be null, into display values for a flight status page:
 * plane icon flags, gate, belt and check-in text, status codes and times, countdowns, duration,
 * overall status and colour, and screen reader strings. Each property is recomputed from _flight
 * whenever it is read, and the constructor only stores the item, so values follow the item's
 * current state. The accessibility strings and the overall status are built on the short and
 * formatted properties, and the countdowns use the private departure and arrival times, which
 * switch to the status time when the status code is "E".
 */
using System;
using System.Text;
using IxdaLix.Constants;
using IxdaLix.Helpers;
using IxdaLix.Resources.Strings;
using IxdaLix.Services.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Graphics;

namespace IxdaLix.ViewModels;

public class TravelStatusView : ObservableObject
{
    /// <summary>
    /// May be null; most members test it and return false, "-", a blank or a "no info" string.
    /// </summary>
    private readonly FormattedFlightItem _flight;

    public bool DeparturePlaneImage => _flight != null && _flight.Departure.IsDepartured;

    /// <summary>
    /// True either before departure or after arrival, so it overlaps each of the two other plane
    /// flags.
    /// </summary>
    public bool MidairPlaneImage =>
        _flight != null && (!_flight.Departure.IsDepartured || _flight.Arrival.IsArrived);

    public bool ArrivalPlaneImage => _flight != null && !_flight.Arrival.IsArrived;

    /// <summary>
    /// GateStatus and BeltStatus fall back to a single space, while the WithEmpty versions fall
    /// back to "-".
    /// </summary>
    public string GateStatus => ResolveGateStatus();
    public string BeltStatus => ResolveBeltStatus();
    public string GateStatusWithEmpty => ResolveGateStatusShort();
    public string BeltStatusWithEmpty => ResolveBeltStatusShort();

    public bool ShouldShowGateAndCheckIn =>
        _flight != null && !_flight.Departure.IsDepartured;

    public string CheckIn => FormatedCheckIn();

    public string Gate => FormattedGate();
    public string GateWithEmpty => FormattedGateWithEmpty();
    public string GateShort => ShortGate();

    public string Belt => FormattedBelt();

    public bool ShouldShowBelt => _flight != null && _flight.Arrival.IsArrived && HasBelt;
    public string BeltWithEmpty => FormattedBeltWithEmpty();

    public string BeltShort => ShortBelt();

    public bool DepartureIsDelayed =>
        _flight != null && _flight.Departure.IsDelayed && !_flight.Arrival.IsArrived;

    public bool ArrivalIsDelayed =>
        _flight != null && _flight.Arrival.IsDelayed && !_flight.Arrival.IsArrived;

    public bool HasGate =>
        _flight != null && _flight.Departure.Gate != null && !string.IsNullOrEmpty(_flight.Departure.Gate.Gate);

    public bool HasBelt => _flight != null && _flight.Arrival.Belt != null &&
                           !string.IsNullOrEmpty(_flight.Arrival.Belt.Belt);

    public bool HasCheckIn => _flight != null && _flight.Departure.CheckInZones != null &&
                              _flight.Departure.CheckInZones.Length > 0;

    public bool HasGateStatus => _flight != null && _flight.Departure.Gate != null &&
                                 !string.IsNullOrEmpty(_flight.Departure.Gate.Status);

    public bool HasBeltStatus => _flight != null && _flight.Arrival.Belt != null &&
                                 !string.IsNullOrEmpty(_flight.Arrival.Belt.Status);

    public bool ShouldShowGateStatus =>
        _flight != null && !_flight.Departure.IsDepartured &&
        HasGateStatus;

    public bool ShouldShowGateStatusWhenNoDepartureStatus =>
        _flight != null && !HasDepartureStatus &&
        HasGateStatus;

    public bool ShouldShowBeltStatus => _flight != null && _flight.Arrival.IsArrived && HasBeltStatus;

    /// <summary>
    /// Unlike most flags here, this one does not look at departure state, only at the international
    /// flag.
    /// </summary>
    public bool ShouldShowCheckinGateNotAvailableForInternationalStatus =>
        _flight?.DepartureMetadata != null && _flight.DepartureMetadata.International;

    public bool ShouldShowBeltNotAvailableForInternationalStatus =>
        _flight != null && _flight.ArrivalMetadata.International && _flight.Departure.IsDepartured;

    /// <summary>
    /// Depends on the IsDepartured flag whenever Departure exists; see ShouldHaveDeparted.
    /// </summary>
    public bool ShouldShowTimeUntilDeparture => !ShouldHaveDeparted();

    public bool ShouldShowTimeUntilArrival =>
        _flight != null && _flight.Departure.IsDepartured && !_flight.Arrival.IsArrived;

    /// <summary>
    /// A null flight also takes the countdown branch, which then returns "-".
    /// </summary>
    public string TimeUntilDeparture =>
        _flight == null || !_flight.Departure.IsDepartured ? ResolveTimeUntil(departure) : Strings.FlightPage_Status_Departed;

    public string TimeUntilArrival
    {
        get
        {
            if (ShouldShowTimeUntilArrival)
            {
                // Once the arrival time has passed but the flight is not flagged as arrived, the
                // landing text replaces a countdown.
                return ShouldHaveArrivedButHasNot() ? Strings.FlightPage_Status_Landing : ResolveTimeUntil(arrival);
            }

            // Before departure this still counts down to arrival; a null flight gives "-".
            return _flight != null && _flight.Arrival.IsArrived ? Strings.FlightPage_Status_Landed : ResolveTimeUntil(arrival);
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
    /// Uses the reported status time when there is one, else the scheduled local time, both as
    /// HH:mm; gives null when both are missing.
    /// </summary>
    public string StatusDepartureDate =>
        _flight == null
            ? "-"
            : !string.IsNullOrWhiteSpace(_flight.Departure?.StatusTimeLocal?.ToString())
                ? _flight.Departure?.StatusTimeLocal?.ToString("HH\\:mm")
                : DepartureDate?.ToString("HH\\:mm");


    public string StatusArrivalDate =>
        _flight == null
            ? "-"
            : !string.IsNullOrWhiteSpace(_flight.Arrival?.StatusTimeLocal?.ToString())
                ? _flight.Arrival?.StatusTimeLocal?.ToString("HH\\:mm")
                : ArrivalDate?.ToString("HH\\:mm");

    /// <summary>
    /// Also true when exactly one of the two dates is missing.
    /// </summary>
    public bool IsDifferentDays => DepartureDate?.Date != ArrivalDate?.Date;

    public bool HasDepartureStatus => !string.IsNullOrWhiteSpace(_flight?.Departure?.StatusCode);
    public bool HasArrivalStatus => !string.IsNullOrWhiteSpace(_flight?.Arrival?.StatusCode);

    public string DepartureStatus => _flight?.Departure?.StatusCodeDescription;
    public string ArrivalStatus => _flight?.Arrival?.StatusCodeDescription;

    public bool DepartureIsCancelled => "C".Equals(_flight?.Departure?.StatusCode);
    public bool ArrivalIsCancelled => "C".Equals(_flight?.Arrival?.StatusCode);


    /// <summary>
    /// True for status "E", or when a status exists and its time differs from the schedule, e.g.
    /// scheduled 10:15 with status time 10:40.
    /// </summary>
    public bool IsDepartureNewTime =>
        "E".Equals(_flight?.Departure?.StatusCode) ||
        (HasDepartureStatus && !string.Equals(StatusDepartureDate, DepartureDate?.ToString("HH\\:mm")));

    public bool IsArrivalNewTime =>
        "E".Equals(_flight?.Arrival?.StatusCode) ||
        (HasArrivalStatus && !string.Equals(StatusArrivalDate, ArrivalDate?.ToString("HH\\:mm")));

    /// <summary>
    /// These feed the adjusted and changed flags that SearchTravelViewModel picks by context.
    /// </summary>
    public bool IsDepartureScheduleChanged => DepartureIsCancelled || DepartureIsDelayed;
    public bool IsArrivalScheduleChanged => ArrivalIsCancelled || ArrivalIsDelayed;
    public bool IsDepartureTimeReplaced => IsDepartureNewTime || IsDepartureScheduleChanged;
    public bool IsArrivalTimeReplaced => IsArrivalNewTime || IsArrivalScheduleChanged;

    // Screen Reader info.
    public string BeltAccessibility => HasBelt
        ? Strings.FlightPage_BaggageBeltLong + BeltShort
        : Strings.FlightPage_Belt_NoInfo_Accessible;

    public string GateAccessibility => HasGate
        ? Strings.FlightPage_Gate + GateShort
        : Strings.FlightPage_Gate_NoInfo_Accessible;

    public string CheckInAccessibility => HasCheckIn
        ? Strings.FlightPage_CheckIn_Accessibility + CheckIn
        : Strings.FlightPage_CheckIn_NoInfo_Accessible;

    public string TimeUntilDepartureAccessibility => _flight != null
        ? Strings.FlightPage_Status_UntilDeparture + " " + TimeUntilDeparture
        : Strings.FlightPage_Status_UntilDeparture_NoInfo_Accessible;

    public string TimeUntilArrivalAccessibility => _flight != null
        ? Strings.FlightPage_Status_UntilArrival + " " + TimeUntilArrival
        : Strings.FlightPage_Status_UntilArrival_NoInfo_Accessible;

    public string StatusArrivalDateAccessibility => _flight != null
        ? Strings.FlightPage_Status_Arrival + " " + StatusArrivalDate
        : Strings.FlightPage_Status_Arrival_NoInfo_Accessible;

    /// <summary>
    /// Duration returns "-" only when a date is missing, which selects the "no info" text.
    /// </summary>
    public string DurationAccessibility => !Duration.Equals("-")
        ? Strings.FlightPage_Status_Duration_Accessible + " " + Duration
        : Strings.FlightPage_Status_Duration_NoInfo_Accessible;

    /// <summary>
    /// Holds the non-local times, since ResolveTimeUntil subtracts DateTime.UtcNow from them;
    /// status "E" takes the reported status time in place of the schedule.
    /// </summary>
    private DateTime? departure =>
        "E".Equals(_flight?.Departure?.StatusCode)
            ? _flight?.Departure?.StatusTime
            : _flight?.Departure?.FlightDepartureDate;

    private DateTime? arrival =>
        "E".Equals(_flight?.Arrival?.StatusCode)
            ? _flight?.Arrival?.StatusTime
            : _flight?.Arrival?.FlightArrivalDate;

    public TravelStatusView(FormattedFlightItem flight)
    {
        _flight = flight;
    }

    /// <summary>
    /// Used only while the flight has departed but not arrived, to switch the arrival countdown to
    /// the landing text.
    /// </summary>
    private bool ShouldHaveArrivedButHasNot()
    {
        if (_flight == null) return false;
        return arrival != null && arrival.Value.Subtract(DateTime.UtcNow).TotalMinutes < 0;
    }

    private string ShortGate()
    {
        return HasGate ? _flight.Departure.Gate.Gate : "-";
    }

    private string FormattedGate()
    {
        return HasGate
            ? string.Join(" ", Strings.FlightPage_Gate, _flight.Departure.Gate.Gate)
            : string.Empty;
    }

    private string FormattedGateWithEmpty()
    {
        return HasGate
            ? string.Join(" ", Strings.FlightPage_Gate, _flight.Departure.Gate.Gate)
            : "-";
    }

    private string FormatedCheckIn()
    {
        return HasCheckIn
            ? string.Join("/", _flight.Departure.CheckInZones)
            : "-";
    }

    private string FormattedBelt()
    {
        return HasBelt
            ? string.Join(" ", Strings.FlightPage_BaggageBelt, _flight.Arrival.Belt.Belt)
            : string.Empty;
    }

    private string FormattedBeltWithEmpty()
    {
        return HasBelt
            ? string.Join(" ", Strings.FlightPage_BaggageBelt, _flight.Arrival.Belt.Belt)
            : "-";
    }

    public string ShortBelt()
    {
        return HasBelt
            ? _flight?.Arrival?.Belt?.Belt
            : "-";
    }

    /// <summary>
    /// Always ends with " - ", so a missing airport name yields " - ".
    /// </summary>
    private string GetFormattedDepartureAirport()
    {
        var result = _flight?.Departure?.AirportName ?? string.Empty;
        result += " - ";
        return result;
    }

    /// <summary>
    /// When Departure exists, only its IsDepartured flag counts; when it is null the departure time
    /// is null too, so this returns false.
    /// </summary>
    private bool ShouldHaveDeparted()
    {
        if (_flight?.Departure != null)
        {
            return _flight.Departure.IsDepartured;
        }

        return departure != null && departure.Value.Subtract(DateTime.UtcNow).TotalMinutes < 0;
    }

    private string ResolveGateStatus()
    {
        return _flight?.Departure?.Gate?.StatusDescription ?? " ";
    }

    private string ResolveBeltStatus()
    {
        return _flight?.Arrival?.Belt?.StatusDescription ?? " ";
    }

    private string ResolveGateStatusShort()
    {
        return _flight?.Departure?.Gate?.StatusDescription ?? "-";
    }

    private string ResolveBeltStatusShort()
    {
        return _flight?.Arrival?.Belt?.StatusDescription ?? "-";
    }

    public string FlightStatus => ResolveFlightStatus();
    public Color FlightStatusColor => ResolveFlightStatusColor();

    public bool HasFlightStatus => HasFlightStatusThatIsNotDeparted();

    private bool IsCancelled()
    {
        return DepartureIsCancelled || ArrivalIsCancelled;
    }

    /// <summary>
    /// No flight status means false; if the departure has a status code and the arrival has none,
    /// it counts only when a side is cancelled; any other case counts as true.
    /// </summary>
    private bool HasFlightStatusThatIsNotDeparted()
    {
        if (string.IsNullOrEmpty(_flight?.FlightStatus))
        {
            return false;
        }

        // Any non-empty code passes the first test, so the "D" check adds no case.
        if (!string.IsNullOrEmpty(_flight?.Departure?.StatusCode) || "D".Equals(_flight?.Departure?.StatusCode))
        {
            if (string.IsNullOrEmpty(_flight?.Arrival?.StatusCode))
            {
                return IsCancelled();
            }
        }

        return true;
    }

    /// <summary>
    /// Delay takes precedence over cancellation; a flight that is neither, or a null flight, gets
    /// alrevel_white.
    /// </summary>
    private Color ResolveFlightStatusColor()
    {
        if (_flight == null)
        {
            return AlrevelColors.alrevel_white;
        }

        if (_flight.IsDelayed)
        {
            return AlrevelColors.AlrevelVarselGul;
        }

        return IsCancelled() ? AlrevelColors.alrevel_varselRod : AlrevelColors.alrevel_white;
    }

    /// <summary>
    /// With a local status time the text is "status HH:mm"; with none it is the status or the
    /// literal "Flight status".
    /// </summary>
    private string ResolveFlightStatus()
    {
        if (_flight == null)
        {
            return string.Empty;
        }

        if (_flight.FlightStatusTimeLocal != null)
        {
            return string.Format("{0} {1}", _flight.FlightStatus,
                _flight.FlightStatusTimeLocal?.ToString(@"HH\:mm"));
        }

        return _flight.FlightStatus ?? "Flight status";
    }

    private string FormatedDuration()
    {
        // Arrival='2019-11-02T07:40:00Z' Departure='2019-11-02T06:05:00Z' duration "1 h 35 min"
        var departure = _flight?.Departure?.FlightDepartureDate;
        // Uses the scheduled times, not status times, so delays do not change the duration.
        var arrival = _flight?.Arrival?.FlightArrivalDate;

        if (departure == null || arrival == null)
        {
            return "-";
        }

        var time = arrival.Value - departure.Value;
        if (time.TotalMinutes < 60)
        {
            // Under an hour the rounded total minutes are shown, e.g. 45 minutes gives "45 min".
            return (time.TotalMinutes.ToString("N0") + " min").ToLower();
        }

        // Whole hours use the long unit, e.g. 120 minutes gives "2" followed by
        // Strings.Date_Hours; only the Hours component is read, so a day or more loses its days.
        if (time.Minutes == 0)
        {
            var hours = time.Hours.ToString("N0");
            return (time.Hours > 1
                ? hours + " " + Strings.Date_Hours
                : hours + " " + Strings.Date_Hour).ToLower();
        }

        var builder = new StringBuilder();
        // "%h" prints the hours component alone, e.g. 95 minutes gives "1" followed by
        // Strings.Date_h.
        builder.AppendFormat("{0:%h} {1} ", time, Strings.Date_h);

        // Equivalent to Minutes > 0 for whole-minute times; the minutes part is left out when
        // zero.
        if ((time.TotalMinutes % 60) > 0)
        {
            builder.AppendFormat("{0:%m} min", time);
        }

        return builder.ToString().ToLower();
    }

    /// <summary>
    /// Builds a countdown of one unit, sometimes with a second unit; a null flight, a null target
    /// or a time already passed gives "-".
    /// </summary>
    private string ResolveTimeUntil(DateTime? targetTime)
    {
        if (_flight == null || targetTime == null)
        {
            return "-";
        }

        // remainingTime is negative once the target has passed, which leaves every branch below
        // unmatched.
        var remainingTime = targetTime.Value.Subtract(DateTime.UtcNow);

        // Time
        var durationValue = 0;
        var durationTypeText = string.Empty;

        var extraDurationValue = 0;
        var extraDurationTypeText = string.Empty;

        /* 1 DAY +2 h */
        // Days
        if (remainingTime.Days > 0)
        {
            // Days and more: three days five hours gives just "3" and Strings.Date_Days.
            durationValue = remainingTime.Days;
            durationTypeText = durationValue > 1 ? Strings.Date_Days : Strings.Date_Day;

            // Hours - Extra value
            if (remainingTime.Days == 1 && remainingTime.Hours > 0)
            {
                // Only at exactly one day are hours added, e.g. "1", Strings.Date_Day, "5",
                // Strings.Date_Hours.
                extraDurationValue = remainingTime.Hours;
                extraDurationTypeText = (extraDurationValue > 1 ? Strings.Date_Hours : Strings.Date_Hour);
            }
        }

        /* 4 h +29 min */

        // Hours
        else if (remainingTime.TotalHours > 1)
        {
            // Reached when TotalHours is above 1 but under a day; exactly one hour falls to the
            // minutes branch as "60".
            durationValue = remainingTime.Hours;

            // English switches to the short hour unit when minutes follow, e.g. 4 h 29 min gives
            // "4", Strings.Date_h, "29", Strings.Date_Min.
            if (remainingTime.Minutes > 0 && LanguageHelper.CurrentLanguage().Equals("en"))
            {
                durationTypeText = Strings.Date_h;
            }
            else
            {
                durationTypeText = durationValue > 1 ? Strings.Date_Hours : Strings.Date_Hour;
            }

            // Minutes - Extra value
            if (remainingTime.Minutes > 0)
            {
                extraDurationValue = remainingTime.Minutes;
                extraDurationTypeText = Strings.Date_Min;
            }
        }
        else if (remainingTime.TotalMinutes > 0)
        {
            // Rounds, so under 30 seconds left gives 0, which non-English text shows with the
            // plural unit.
            durationValue = (int) Math.Round(remainingTime.TotalMinutes);

            durationTypeText = LanguageHelper.CurrentLanguage().Equals("en")
                ? Strings.Date_Min
                : (durationValue > 1 || durationValue == 0 ? Strings.Date_Minutes : Strings.Date_Minute);
        }

        if (string.IsNullOrEmpty(durationTypeText))
        {
            return "-";
        }

        // A zero second value leaves only the main number and unit.
        if (extraDurationValue == 0)
        {
            return string.Format("{0} {1}", durationValue, durationTypeText);
        }

        return string.Format("{0} {1} {2} {3}", durationValue, durationTypeText, extraDurationValue,
            extraDurationTypeText);
    }
}
