using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxdaLix.Helpers;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
    /// <summary>
    /// The ground handlers of an airport and the airlines they handle lost luggage for, cached in
    /// Settings.BaggageHandlers and refetched once older than ThresholdMinutes.
    /// </summary>
    public class BaggageService : BaseRestService, IBaggageService
    {
        private const string baseUrl = "https://api.airports.example/app-api/v1";
        private const int ThresholdMinutes = 24 * 60;

        public async Task<List<BaggageHandler>> GetCachedBaggageHandlersIata(string iata)
        {
            var cached = Settings.BaggageHandlers;
            var item = cached.FirstOrDefault(c => c.Iata == iata);
            if (item is not null && (DateTime.Now - item.Updated).TotalMinutes <= ThresholdMinutes)
                return item.BaggageHandlers;

            try
            {
                var handlers = await GetJsonAsync<List<BaggageHandler>>($"{baseUrl}/baggage-handlers?iata={iata}");
                cached.RemoveAll(c => c.Iata == iata);
                cached.Add(new CachedBaggageHandler { Iata = iata, BaggageHandlers = handlers, Updated = DateTime.Now });
                Settings.BaggageHandlers = cached;
                return handlers;
            }
            catch (Exception)
            {
                return item?.BaggageHandlers;
            }
        }
    }
}
