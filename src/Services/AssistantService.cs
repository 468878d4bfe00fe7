using System;
using System.Threading.Tasks;
using IxdaLix.Helpers;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
    /// <summary>
    /// The special assistance service and the airports it serves; null when it can't be fetched.
    /// </summary>
    public class AssistantService : BaseRestService, IAssistantService
    {
        private const string baseUrl = "https://api.airports.example/app-api/v1";

        public async Task<Assistant> GetAssistantInfo()
        {
            try
            {
                return await GetJsonAsync<Assistant>($"{baseUrl}/assistance?language={LanguageHelper.CurrentLanguage()}");
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
