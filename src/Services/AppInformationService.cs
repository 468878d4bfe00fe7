using System;
using System.Threading.Tasks;
using IxdaLix.Helpers;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
    /// <summary>
    /// The app's status and whether parking can be booked, from the airport operator. Null when it
    /// can't be fetched; callers treat that as parking allowed.
    /// </summary>
    public class AppInformationService : BaseRestService, IAppInformationService
    {
        private const string baseUrl = "https://api.airports.example/app-api/v1";

        public async Task<AppStatus> GetAppStatus(string iata = null)
        {
            try
            {
                var airport = iata is null ? string.Empty : $"&iata={iata}";
                return await GetJsonAsync<AppStatus>($"{baseUrl}/app-status?language={LanguageHelper.CurrentLanguage()}{airport}");
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<bool> HasIataValidParking(string iata)
            => (await GetParkingStatus(iata))?.Valid ?? false;

        public async Task<ParkingStatus> GetParkingStatus(string iata)
        {
            try
            {
                return await GetJsonAsync<ParkingStatus>($"{baseUrl}/parking-status/{iata}?language={LanguageHelper.CurrentLanguage()}");
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<ParkingStatus> GetParkingStatusAll()
        {
            try
            {
                return await GetJsonAsync<ParkingStatus>($"{baseUrl}/parking-status?language={LanguageHelper.CurrentLanguage()}");
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
