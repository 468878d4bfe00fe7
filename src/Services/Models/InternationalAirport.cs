using System.Collections.Generic;

namespace IxdaLix.Services.Models
{
    /// <summary>
    /// An airport outside the operator's own; Location is a GeoJSON point (coordinates are
    /// longitude, latitude).
    /// </summary>
    public class InternationalAirport
    {
        public string Iata { get; set; }

        public string Name { get; set; }

        public GeoPoint Location { get; set; }
    }

    public class GeoPoint
    {
        public string Type { get; set; }

        public List<double> Coordinates { get; set; }
    }

    public class InternationalAirportCity
    {
        public string Iata { get; set; }

        public string City { get; set; }

        public string Country { get; set; }
    }
}
