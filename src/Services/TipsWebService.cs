using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxdaLix.Enums;
using IxdaLix.Helpers;
using IxdaLix.Models;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
    /// <summary>
    /// Tips and offers from the airport operator, cached in Settings per airport (AirportTips) and
    /// per travel (TravelTips) and refetched once older than ThresholdMinutes.
    /// </summary>
    public class TipsWebService : BaseRestService, ITipsWebService
    {
        private const string baseUrl = "https://api.airports.example/app-api/v1";
        private const int ThresholdMinutes = 30;

        public async Task<List<Offer>> GetCachedTipsIata(string iata)
        {
            var cached = Settings.AirportTips;
            var item = cached.FirstOrDefault(c => c.Iata == iata);
            if (item is not null && (DateTime.Now - item.Updated).TotalMinutes <= ThresholdMinutes)
                return item.Offers;

            try
            {
                var offers = await GetJsonAsync<List<Offer>>($"{baseUrl}/offers?iata={iata}&language={LanguageHelper.CurrentLanguage()}");
                cached.RemoveAll(c => c.Iata == iata);
                cached.Add(new CachedAirportOffers { Iata = iata, Offers = offers, Updated = DateTime.Now });
                Settings.AirportTips = cached;
                return offers;
            }
            catch (Exception)
            {
                // Offline or failing: the last cached list, however old, or null.
                return item?.Offers;
            }
        }

        public async Task<Offers> GetCachedTipsForTravel(Travel travel)
        {
            var cached = Settings.TravelTips;
            var item = cached.FirstOrDefault(c => c.TravelId == travel.Id);
            if (item is not null && (DateTime.Now - item.Updated).TotalMinutes <= ThresholdMinutes)
                return item.Offers;

            try
            {
                var offers = await GetJsonAsync<Offers>($"{baseUrl}/offers/travel?departure={travel.Flight.Departure?.AirportIata}&arrival={travel.Flight.Arrival?.AirportIata}&language={LanguageHelper.CurrentLanguage()}");
                cached.RemoveAll(c => c.TravelId == travel.Id);
                cached.Add(new CachedTravelOffers { TravelId = travel.Id, Offers = offers, Updated = DateTime.Now });
                Settings.TravelTips = cached;
                return offers;
            }
            catch (Exception)
            {
                return item?.Offers;
            }
        }

        /// <summary>
        /// The offers for the travel's own side: departure offers when leaving, arrival offers when
        /// picking someone up. Never null.
        /// </summary>
        public async Task<List<Offer>> GetTipsForTravel(Travel travel)
        {
            var offers = await GetCachedTipsForTravel(travel);
            var list = travel.TravelContext.ToDirection() == Direction.Arrival ? offers?.Arrival : offers?.Departure;
            return list ?? new List<Offer>();
        }

        public void CachedTipsHousekeeping()
        {
            Settings.AirportTips = Settings.AirportTips.Where(c => (DateTime.Now - c.Updated).TotalMinutes <= ThresholdMinutes).ToList();
            Settings.TravelTips = Settings.TravelTips.Where(c => (DateTime.Now - c.Updated).TotalMinutes <= ThresholdMinutes).ToList();
        }
    }
}
