using System.ComponentModel;

namespace IxdaLix.Services.Models
{
    /// <summary>
    /// One of the operator's airports. Stored in Settings (selected and favourite airports, weather
    /// and forecast caches), so it must round-trip through JSON.
    /// </summary>
    public class AlrevelAirport : INotifyPropertyChanged
    {
        private bool favourite;

        /// <summary>
        /// Raised for Favourite, so an airport list shows a star flipped on the shown instance.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; set; }

        public string Iata { get; set; }

        /// <summary>
        /// The name the airport lists show, e.g. "Oslo Gardermoen".
        /// </summary>
        public string ListName { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>
        /// Metres above sea level, as the weather service wants it.
        /// </summary>
        public int Altitude { get; set; }

        public bool Favourite
        {
            get => favourite;
            set
            {
                favourite = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Favourite)));
            }
        }

        public string ShortName { get; set; }

        public string CommonName { get; set; }

        /// <summary>
        /// The airport's stop place in the public transport planner (NSR:StopPlace:…).
        /// </summary>
        public string EnturStationId { get; set; }

        public bool MainAirport { get; set; }

        public AirportType AirportType { get; set; }

        public bool International { get; set; }

        public string StorePreOrderUrl { get; set; }

        public AlrevelAirport()
        {
        }

        public AlrevelAirport(string name, string iata, string listName, double latitude, double longitude, int altitude, bool favourite,
            string shortName, string commonName, string enturStationId, bool mainAirport, AirportType airportType, bool international, string storePreOrderUrl)
        {
            Name = name;
            Iata = iata;
            ListName = listName;
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
            Favourite = favourite;
            ShortName = shortName;
            CommonName = commonName;
            EnturStationId = enturStationId;
            MainAirport = mainAirport;
            AirportType = airportType;
            International = international;
            StorePreOrderUrl = storePreOrderUrl;
        }
    }
}
