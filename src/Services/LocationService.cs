using System;
using System.Threading.Tasks;
using Microsoft.Maui.Devices.Sensors;

namespace IxdaLix.Services
{
    /// <summary>
    /// The phone's position. LocationEnabled tells the analytics whether the last attempt could
    /// use the location.
    /// </summary>
    public class LocationService : ILocationService
    {
        public static bool LocationEnabled { get; private set; }

        public Task<bool> UserLocationEnabled()
        {
            try
            {
                LocationEnabled = Geolocation.IsEnabled;
            }
            catch (Exception)
            {
                LocationEnabled = false;
            }

            return Task.FromResult(LocationEnabled);
        }

        /// <summary>
        /// The last known position, else a fresh one; null when location is off or unknown.
        /// </summary>
        public async Task<Location> GetPositionAsync()
        {
            if (!await UserLocationEnabled())
                return null;

            try
            {
                return await Geolocation.GetLastKnownLocationAsync()
                       ?? await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10)));
            }
            catch (Exception)
            {
                LocationEnabled = false;
                return null;
            }
        }
    }
}
