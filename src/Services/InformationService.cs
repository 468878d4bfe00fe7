using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxdaLix.Helpers;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
    /// <summary>
    /// Travel information from the airport operator; null when it can't be fetched.
    /// </summary>
    public class InformationService : BaseRestService, IInformationService
    {
        private const string baseUrl = "https://api.airports.example/app-api/v1";

        public async Task<List<Information>> GetInformation()
        {
            try
            {
                return await GetJsonAsync<List<Information>>($"{baseUrl}/information?language={LanguageHelper.CurrentLanguage()}");
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<List<Information>> GetInformation(string iata)
        {
            try
            {
                return await GetJsonAsync<List<Information>>($"{baseUrl}/information?iata={iata}&language={LanguageHelper.CurrentLanguage()}");
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
