using System;
using System.Threading.Tasks;
using IxdaLix.Helpers;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
    /// <summary>
    /// Airports outside the operator's own (for the weather at the other end of a flight); null
    /// when unknown or they can't be fetched.
    /// </summary>
    public class AirportService : BaseRestService, IAirportService
    {
        private const string baseUrl = "https://api.airports.example/app-api/v1";

        public async Task<InternationalAirport> GetInternationalAirport(string iata)
        {
            try
            {
                return await GetJsonAsync<InternationalAirport>($"{baseUrl}/international-airports/{iata}");
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<InternationalAirportCity> GetInternationalAirportCity(string iata)
        {
            try
            {
                return await GetJsonAsync<InternationalAirportCity>($"{baseUrl}/international-airports/{iata}/city?language={LanguageHelper.CurrentLanguage()}");
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string GetAirportImage(string iata) => $"{baseUrl}/international-airports/{iata}/image";
    }
}
