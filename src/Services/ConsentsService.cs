using System.Collections.Generic;
using System.Threading.Tasks;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
    /// <summary>
    /// The signed-in user's consents at the operator's consent API, grouped as the API groups them.
    /// </summary>
    public class ConsentsService : BaseRestService, IConsentsService
    {
        private const string baseUrl = "https://api.airportoperator.example/consent-api/v1.0";

        public async Task<List<ConsentsGrouped>> GetUserConsents()
        {
            return await GetJsonAsync<List<ConsentsGrouped>>($"{baseUrl}/consents", null, true);
        }

        public async Task<bool> UpdateConsent(bool hasConsented, long consentKey)
        {
            return await PutDataAsync($"{baseUrl}/consents/{consentKey}", new { HasConsented = hasConsented }, null, true);
        }

        public async Task<List<ConsentsGrouped>> Check()
        {
            return await GetJsonAsync<List<ConsentsGrouped>>($"{baseUrl}/consents/check", null, true);
        }
    }
}
