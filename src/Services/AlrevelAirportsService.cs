using System.Collections.Generic;
using System.Linq;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
    /// <summary>
    /// The operator's airports, held by the service (the lookups are synchronous). Favourites come
    /// from Settings.FavouriteAirports, matched by IATA.
    /// </summary>
    public class AlrevelAirportsService : IAlrevelAirportsService
    {
        private readonly List<AlrevelAirport> airports = new()
        {
            new("Oslo lufthavn", "OSL", "Oslo Gardermoen", 60.1939, 11.1004, 208, false, "Oslo", "Gardermoen", "NSR:StopPlace:58211", true, AirportType.Airport, true, "https://shop.airports.example/osl/preorder"),
            new("Bergen lufthavn", "BGO", "Bergen Flesland", 60.2934, 5.2181, 50, false, "Bergen", "Flesland", "NSR:StopPlace:59637", true, AirportType.Airport, true, null),
            new("Stavanger lufthavn", "SVG", "Stavanger Sola", 58.8767, 5.6378, 9, false, "Stavanger", "Sola", "NSR:StopPlace:59928", true, AirportType.Airport, true, "https://shop.airports.example/svg/preorder"),
            new("Trondheim lufthavn", "TRD", "Trondheim Værnes", 63.4578, 10.9240, 17, false, "Trondheim", "Værnes", "NSR:StopPlace:60252", true, AirportType.Airport, true, null),
            new("Tromsø lufthavn", "TOS", "Tromsø Langnes", 69.6833, 18.9189, 9, false, "Tromsø", "Langnes", "NSR:StopPlace:60037", false, AirportType.Airport, true, null),
            new("Bodø lufthavn", "BOO", "Bodø", 67.2692, 14.3653, 13, false, "Bodø", "Bodø", "NSR:StopPlace:60073", false, AirportType.Airport, false, null),
        };

        public AlrevelAirport Airport(string iata) => airports.FirstOrDefault(a => a.Iata == iata);

        public AlrevelAirport ClosestAirport(double lat, double lng)
            => airports.OrderBy(a => GeoCodeCalc.CalcDistance(lat, lng, a.Latitude, a.Longitude)).FirstOrDefault();

        public List<AlrevelAirport> GetFavouriteAirports()
        {
            var favourites = Settings.FavouriteAirports.OrEmptyIfNull().Select(f => f.Iata).ToList();
            foreach (var airport in airports)
                airport.Favourite = favourites.Contains(airport.Iata);
            return airports.Where(a => a.Favourite).OrderBy(a => a.Name).ToList();
        }

        public List<AlrevelAirport> GetMainAirports() => airports.Where(a => a.MainAirport).ToList();

        public List<AlrevelAirport> GetAllAirports() => airports.OrderBy(a => a.ListName).ToList();

        public string GetStorePreOrderUrl(string iata) => Airport(iata)?.StorePreOrderUrl;

        public AlrevelAirport AirportIsEnturStation(string enturId) => airports.FirstOrDefault(a => a.EnturStationId == enturId);

        public string GetEnTurAirportNonFlightsStationID(string iata) => Airport(iata)?.EnturStationId;
    }
}
