using System.Globalization;
using IxdaLix.Helpers;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;

namespace IxdaLix.Services
{
    /// <summary>
    /// Information about the phone the app runs on, and opening addresses in the phone's apps.
    /// </summary>
    public class DeviceService : IDeviceService
    {
        public int ScreenVirtualWidth => (int)(DeviceDisplay.Current.MainDisplayInfo.Width / ScreenScale);

        public int ScreenPhysicalWidth => (int)DeviceDisplay.Current.MainDisplayInfo.Width;

        public float ScreenScale => (float)DeviceDisplay.Current.MainDisplayInfo.Density;

        public string OperatingSystem => DeviceInfo.Current.Platform.ToString();

        public string ApplicationName => AppInfo.Current.Name;

        public string FCMToken => Settings.PushToken;

        public async Task<bool> OpenUrlAsync(string url)
        {
            if (string.IsNullOrWhiteSpace(url) || !Uri.TryCreate(url, UriKind.Absolute, out var uri))
                return false;

            return await Launcher.Default.OpenAsync(uri);
        }

        public CultureInfo GetLanguage() => CultureInfo.CurrentUICulture;

        /// <summary>
        /// Only Android lets the app colour the status bar; elsewhere this does nothing.
        /// </summary>
        public void SetTopBarColor(string color)
        {
        }

        /// <summary>
        /// MAUI offers no way to ask whether a screen reader runs, so the app assumes none does.
        /// </summary>
        public bool IsScreenReaderActive() => false;

        /// <summary>
        /// The store's review dialog needs the store app; without it no review is asked for.
        /// </summary>
        public Task<bool> RequestReview(bool testMode) => Task.FromResult(false);
    }
}
