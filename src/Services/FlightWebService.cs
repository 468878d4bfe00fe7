using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxdaLix.Enums;
using IxdaLix.Helpers;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
    /// <summary>
    /// The operator's flight information: flight legs by id and the flights at an airport. Status
    /// texts come in the app's language. Any failure gives null.
    /// </summary>
    public class FlightWebService : BaseRestService, IFlightWebService
    {
        private const string baseUrl = "https://api.airportoperator.example/flight-api/v1";

        private readonly string _lang;

        public FlightWebService()
        {
            _lang = LanguageHelper.CurrentLanguage();
        }

        public async Task<FormattedLegFlightItem> FlightLeg(string id)
        {
            try
            {
                return await GetJsonAsync<FormattedLegFlightItem>($"{baseUrl}/flightlegs/{Uri.EscapeDataString(id)}?language={_lang}");
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<List<FormattedFlightItem>> FlightLegs(List<string> ids)
        {
            try
            {
                var idsParam = string.Join(",", ids.Select(Uri.EscapeDataString));
                return await GetJsonAsync<List<FormattedFlightItem>>($"{baseUrl}/flightlegs?ids={idsParam}&language={_lang}");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The window is sent in UTC; the direction as its letter, 'A' or 'D'.
        /// </summary>
        public async Task<FormattedFlightsResult> Flights(string fromIata, Direction direction, DateTime fromDate, DateTime toDate)
        {
            try
            {
                var url = $"{baseUrl}/flights?airport={fromIata}&direction={(char)direction}" +
                          $"&from={fromDate.ToUniversalTime():yyyy-MM-ddTHH\\:mm\\:ss}Z&to={toDate.ToUniversalTime():yyyy-MM-ddTHH\\:mm\\:ss}Z&language={_lang}";
                return await GetJsonAsync<FormattedFlightsResult>(url);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
