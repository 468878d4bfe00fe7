using System;
using System.Threading.Tasks;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
    /// <summary>
    /// The airport webcams: the latest frame as bytes, with its time taken from the answer's
    /// Last-Modified. Null when there is no webcam or it can't be fetched.
    /// </summary>
    public class InternalService : BaseRestService, IInternalService
    {
        private const string baseUrl = "https://api.airports.example/app-api/v1";

        public async Task<WebcamImage> Webcam(string iata)
        {
            try
            {
                using var client = await GetChangerClient_WithCustomTimeout(null, false, 20);
                using var response = await client.GetAsync($"{baseUrl}/webcam/{iata}");
                if (!response.IsSuccessStatusCode)
                    return null;

                var bytes = await response.Content.ReadAsByteArrayAsync();
                var updated = response.Content.Headers.LastModified?.ToLocalTime().ToString("dd.MM.yyyy HH:mm");
                return new WebcamImage(bytes, updated);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
