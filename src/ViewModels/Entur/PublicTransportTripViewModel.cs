/*
 * Turns a journey-planner TripPattern into a trip card: summary strings for places and times, a
 * flag for service situations, and one EnTurTripBasicLegInfo per leg. Each leg entry copies its
 * times in HH:mm form and marks any deviation of a minute or more from the aimed time. It also
 * sets Mode, whose setter refreshes a set of boolean mode flags. Coord holds the end points of
 * each leg.
 */
using System.Collections.Generic;
using System.Linq;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Resources.Strings;
using IxdaLix.Services.Enums;
using IxdaLix.Services.Models;

namespace IxdaLix.ViewModels.Entur
{
    public class PublicTransportTripViewModel : TravelCardBaseViewModel
    {
        public PublicTransportTripViewModel()
        {
        }

        /// <summary>
        /// Needs at least one leg, because First() and the Count - 1 index both throw on an empty
        /// list. Summary places come from the first leg's origin and the last leg's destination.
        /// </summary>
        public PublicTransportTripViewModel(TripPattern tripPattern)
        {
            // Legs A to B and B to C give "A - C", FromPlaces "A - " and ToPlaces "C".
            ToFromPlaces = tripPattern.Legs.First().FromPlace.Name + " - " + tripPattern.Legs[tripPattern.Legs.Count - 1].ToPlace.Name;
            FromPlaces = tripPattern.Legs.First().FromPlace.Name + " - ";
            ToPlaces = tripPattern.Legs[tripPattern.Legs.Count - 1].ToPlace.Name;
            TravelDate = tripPattern.StartTime;
            TotalTime = DateHelper.GetTimeRange(tripPattern.StartTime, tripPattern.EndTime);
            // The backslash makes the colon literal, so a trip from 09:05 to 10:20 appears after
            // the humanized date as "09:05 - 10:20".
            TimeInterval = DateHelper.HumanizedDate(tripPattern.StartTime) + " " + tripPattern.StartTime.ToString("HH\\:mm") + " - " + tripPattern.EndTime.ToString("HH\\:mm");
            Date = TravelDate.HumanIfTodayOrTomorrow("dd.MM.yyyy");
            EndTime = tripPattern.EndTime.ToString("HH\\:mm");
            StartTime = TravelDate.ToString("HH\\:mm");
            // Every leg's Situations list must be non-null, since Count is read on each leg until
            // one has entries.
            HasSituation = tripPattern.Legs.Any(l => l.Situations.Count > 0);
            // Start and end are flagged as altered when expected and aimed times differ by at
            // least one minute in either direction. Aimed 10:00 with expected 10:00:40 differs by
            // 0.67 minutes and is not altered; expected 10:01 is. StartDateHumanized uses the trip
            // start, not the leg's own start.
            EnTurRouteBasicLegInfo = tripPattern.Legs.Select(leg => new EnTurTripBasicLegInfo
            {
                ExpectedStartDateTime = leg.ExpectedStartTime,
                ExpectedStartTime = leg.ExpectedStartTime.ToString("HH\\:mm"),
                AimedStartTime = leg.AimedStartTime.ToString("HH\\:mm"),
                ExpectedEndDateTime = leg.ExpectedEndTime,
                ExpectedEndTime = leg.ExpectedEndTime.ToString("HH\\:mm"),
                AimedEndTime = leg.AimedEndTime.ToString("HH\\:mm"),
                IsStartTimeAltered = ((leg.ExpectedStartTime.Subtract(leg.AimedStartTime).TotalMinutes >= 1) || (leg.AimedStartTime.Subtract(leg.ExpectedStartTime).TotalMinutes >= 1)),
                IsEndTimeAltered = ((leg.ExpectedEndTime.Subtract(leg.AimedEndTime).TotalMinutes >= 1) || (leg.AimedEndTime.Subtract(leg.ExpectedEndTime).TotalMinutes >= 1)),
                Realtime = leg.Realtime,
                ModeIcon = leg.GetTransportIcon(),
                Type = leg.Mode,
                ShortName = leg.Line?.PublicCode,
                AgencyName = leg.Line?.Authority.Name,
                Mode = leg.Mode,
                IntermediateQuays = leg.IntermediateQuays,
                Line = leg.Line,
                FromPlaceCoords = new Coord { Latitude = leg.FromPlace.Latitude, Longitude = leg.FromPlace.Longitude },
                ToPlaceCoords = new Coord { Latitude = leg.ToPlace.Latitude, Longitude = leg.ToPlace.Longitude },
                IntermediateQuaysIsNull = leg.IntermediateQuays == null || (leg.IntermediateQuays.Count > 0) == false,
                FromPlace = SetFromPlaceText(leg),
                FromPlaceName = leg.FromPlace.Name,
                ToPlaceName = leg.ToPlace.Name,
                StartDateHumanized = DateHelper.HumanizedDate(tripPattern.StartTime),
                Situations = leg.Situations
            }).ToList();
        }

        public string FromPlaces { get; set; }
        public string ToPlaces { get; set; }
        public string ToFromPlaces { get; set; }
        public string TotalTime { get; set; }
        public string TimeInterval { get; set; }
        public string Date { get; set; }
        public string EndTime { get; set; }
        public string StartTime { get; set; }
        /// <summary>
        /// Neither constructor sets Weight or Query.
        /// </summary>
        public double Weight { get; set; }
        public bool HasSituation { get; set; }
        public string Query { get; set; }
        public List<EnTurTripBasicLegInfo> EnTurRouteBasicLegInfo { get; set; }
        /// <summary>
        /// The foot check comes first, so a walking leg always shows its distance even if it has a
        /// Line. The distance is truncated, so 152.7 m reads as 152. Other legs show the origin
        /// name, with the line code in brackets when a Line exists.
        /// </summary>
        private string SetFromPlaceText(Leg leg)
        {
            if (leg.Mode.Equals(Mode.Foot))
            {
                return $"{Strings.TripPlanner_Walk} {(int)leg.Distance} {Strings.TripPlanner_Meter}";
            }

            if (leg.Line != null)
            {
                return leg.FromPlace.Name + " (" + leg.Line.PublicCode + ")";
            }

            return leg.FromPlace.Name;
        }
    }

    public class EnTurTripBasicLegInfo
    {
        public string ExpectedStartTime { get; set; }
        public System.DateTime ExpectedStartDateTime { get; set; }
        public string AimedStartTime { get; set; }
        public string ExpectedEndTime { get; set; }
        public System.DateTime ExpectedEndDateTime { get; set; }
        public string AimedEndTime { get; set; }
        public bool IsStartTimeAltered { get; set; }
        public bool IsEndTimeAltered { get; set; }
        /// <summary>
        /// True for a realtime leg whose start is within a minute of its aimed time.
        /// </summary>
        public bool OnRoute => IsStartTimeAltered == false && Realtime;
        public bool Realtime { get; set; }
        public string ShortName { get; set; }
        public Mode Type { get; set; }
        public string ModeIcon { get; set; }
        public string AgencyName { get; set; }
        public string StartDateHumanized { get; set; }
        public List<IntermediateQuay> IntermediateQuays { get; set; }
        public bool IntermediateQuaysIsNull { get; set; }
        public Coord ToPlaceCoords { get; set; }
        public Coord FromPlaceCoords { get; set; }
        public Line Line { get; set; }
        public string ToPlaceName { get; set; }
        public string FromPlace { get; set; }
        public string FromPlaceName { get; set; }
        public string DestinationText { get; set; }
        public List<Situation> Situations { get; set; }

        private Mode _mode;

        public bool ModeIsTram { get; set; }
        public bool ModeIsMetro { get; set; }
        public bool ModeIsRail { get; set; }
        public bool ModeIsWater { get; set; }
        public bool ModeIsBus { get; set; }
        public bool ModeIsAir { get; set; }

        public bool ModeIsFeet { get; set; }
        public bool ModeNotFeet { get; set; }

        /// <summary>
        /// Every set recomputes all flags from the new value. ModeIsFeet and ModeNotFeet are always
        /// opposite, and at most one of the other flags is true. A mode outside the six named ones
        /// leaves all six of those flags false. Setting a flag directly does not change Mode.
        /// </summary>
        public Mode Mode
        {
            get { return _mode; }
            set
            {
                _mode = value;
                ModeIsFeet = _mode == Mode.Foot;
                ModeNotFeet = _mode != Mode.Foot;
                ModeIsTram = _mode == Mode.Tram;
                ModeIsMetro = _mode == Mode.Metro;
                ModeIsRail = _mode == Mode.Rail;
                ModeIsWater = _mode == Mode.Water;
                ModeIsBus = _mode == Mode.Bus;
                ModeIsAir = _mode == Mode.Air;
            }

        }

    }

    /// <summary>
    /// Latitude and longitude of a leg's start or end point.
    /// </summary>
    public class Coord
    {
        public float Latitude { get; set; }
        public float Longitude { get; set; }
    }
}
