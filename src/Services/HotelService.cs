using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxdaLix.Helpers;

namespace IxdaLix.Services
{
    /// <summary>
    /// Hotels at or near the airports; null when they can't be fetched.
    /// </summary>
    public class HotelService : BaseRestService, IHotelService
    {
        private const string baseUrl = "https://api.airports.example/app-api/v1";

        public async Task<List<Hotel>> GetHotels()
        {
            try
            {
                return await GetJsonAsync<List<Hotel>>($"{baseUrl}/hotels?language={LanguageHelper.CurrentLanguage()}");
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<List<Hotel>> GetHotels(string iata)
        {
            try
            {
                return await GetJsonAsync<List<Hotel>>($"{baseUrl}/hotels?iata={iata}&language={LanguageHelper.CurrentLanguage()}");
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
