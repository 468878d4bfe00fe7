using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxdaLix.Helpers;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
    /// <summary>
    /// The operator's status and disruption messages; GetStatusMessageFor gets those for one
    /// airport together with the global ones. Null when they can't be fetched.
    /// </summary>
    public class StatusMessagesWebService : BaseRestService, IStatusMessagesWebService
    {
        private const string baseUrl = "https://api.airports.example/app-api/v1";

        public async Task<List<StatusMessage>> GetStatusMessages()
        {
            try
            {
                return await GetJsonAsync<List<StatusMessage>>($"{baseUrl}/status-messages?language={LanguageHelper.CurrentLanguage()}");
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<List<StatusMessage>> GetStatusMessageFor(string iata)
        {
            try
            {
                return await GetJsonAsync<List<StatusMessage>>($"{baseUrl}/status-messages?iata={iata}&language={LanguageHelper.CurrentLanguage()}");
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
