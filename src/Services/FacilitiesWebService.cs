using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxdaLix.Enums;
using IxdaLix.Helpers;
using IxdaLix.Services.Models;
using AirportLocation = IxdaLix.Services.Enums.AirportLocation;

namespace IxdaLix.Services
{
    /// <summary>
    /// The shops and eateries of an airport, cached in Settings.AirportFacilities and refetched once
    /// older than ThresholdMinutes.
    /// </summary>
    public class FacilitiesWebService : BaseRestService, IFacilitiesWebService
    {
        private const string baseUrl = "https://api.airports.example/app-api/v1";
        private const int ThresholdMinutes = 60;

        public async Task<Facilities> GetCachedFacilitiesIata(string iata)
        {
            var cached = Settings.AirportFacilities;
            var item = cached.FirstOrDefault(c => c.Iata == iata);
            if (item is not null && (DateTime.Now - item.Updated).TotalMinutes <= ThresholdMinutes)
                return item.Facilities;

            try
            {
                var facilities = await GetJsonAsync<Facilities>($"{baseUrl}/facilities?iata={iata}&language={LanguageHelper.CurrentLanguage()}");
                cached.RemoveAll(c => c.Iata == iata);
                cached.Add(new CachedFacilities { Iata = iata, Facilities = facilities, Updated = DateTime.Now });
                Settings.AirportFacilities = cached;
                return facilities;
            }
            catch (Exception)
            {
                return item?.Facilities;
            }
        }

        /// <summary>
        /// (food, shopping) a traveller can reach: when departing, the areas before security and
        /// those of the flight's side (domestic or international); when arriving, only the areas
        /// before security.
        /// </summary>
        public async Task<(List<Facility>, List<Facility>)> GetFacilitiesTravel(string iata, bool isDomestic, Direction direction)
        {
            var facilities = await GetCachedFacilitiesIata(iata);

            var areas = direction == Direction.Departure
                ? new[] { AirportLocation.beforeSecurityCheck, isDomestic ? AirportLocation.domestic : AirportLocation.international }
                : new[] { AirportLocation.beforeSecurityCheck };

            List<Facility> Reachable(List<Facility> list) => (list ?? new List<Facility>())
                .Where(f => f.Locations.Any(l => areas.Contains(l.AirportLocation.Type)))
                .OrderBy(f => f.Name)
                .ToList();

            return (Reachable(facilities?.Food), Reachable(facilities?.Shopping));
        }

        public void CachedFacilitiesHousekeeping()
        {
            Settings.AirportFacilities = Settings.AirportFacilities.Where(c => (DateTime.Now - c.Updated).TotalMinutes <= ThresholdMinutes).ToList();
        }
    }
}
