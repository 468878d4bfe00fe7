/*
 * Checks connectivity in two stages. MAUI's Connectivity must report Internet access, and then a
 * real HTTP GET to a fixed public address must succeed. Any exception is reported and turned into
 * false.
 */
using System;
using IxdaLix.Exceptions;
using Microsoft.Maui.Networking;
using System.Net.Http;
using System.Threading.Tasks;

namespace IxdaLix.Helpers
{
    public static class Utils
    {
        public static async Task<bool> IsInternetConnectionAvailable()
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet) 
                    return false;

                var httpClient = new HttpClient(ApiHost.Handler());
                var result = await httpClient.GetAsync("https://www.google.com");
                // Any non-2xx status, including redirects that are not followed, counts as
                // offline.
                return (result.IsSuccessStatusCode);
            }
            catch (Exception e)
            {
                // Timeouts, DNS failures and other errors are wrapped in NoInternetException and
                // sent to crash reporting, and the method returns false instead of throwing.
                AppAnalytics.AppCenterDebug.AppCenterCrashReport(nameof(Utils), nameof(IsInternetConnectionAvailable), new NoInternetException(e.Message, e));
                return false;
            }
        }
    }
}
