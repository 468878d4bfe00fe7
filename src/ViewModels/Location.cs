using System;
using System.Collections.Generic;

namespace IxdaLix.ViewModels
{
    // The facility's location. It lives here and not beside Facility in Services.Models because
    // the implicit using Microsoft.Maui.Devices.Sensors brings MAUI's own Location, which the
    // files importing Services.Models (StopViewModel, OnAirportPageModel) mean.

    /// <summary>
    /// Where a facility is in the terminal, with its opening hours and phone number.
    /// </summary>
    public class Location
    {
        public string Label { get; set; }

        public LocationArea AirportLocation { get; set; }

        public OpeningHourType OpeningHourType { get; set; }

        public List<OpeningHour> OpeningHours { get; set; }

        public string PhoneNumber { get; set; }
    }

    /// <summary>
    /// The area of the terminal; Type tells whether it is reached by domestic or international
    /// travellers, or before the security check.
    /// </summary>
    public class LocationArea
    {
        public string Name { get; set; }

        public Services.Enums.AirportLocation Type { get; set; }
    }

    public class OpeningHourType
    {
        public bool IsOpenWithFlights { get; set; }
    }

    /// <summary>
    /// One line of opening hours; no Opening means closed that day.
    /// </summary>
    public class OpeningHour
    {
        public string Label { get; set; }

        public DateTimeOffset? Opening { get; set; }

        public DateTimeOffset? Closing { get; set; }
    }
}
