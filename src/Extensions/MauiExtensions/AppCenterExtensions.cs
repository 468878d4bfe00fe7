/*
 * Starts App Center analytics and crash reporting while the MAUI app is built. It passes one
 * secret string that holds an identifier for each platform.
 */
using System;using Microsoft.AppCenter;using Microsoft.AppCenter.Analytics;using Microsoft.AppCenter.Crashes;using Microsoft.Maui.Hosting;

namespace IxdaLix.Extensions.MauiExtensions
{
    public static class AppCenterExtensions
    {
        private static readonly string appIdDroid = "YOUR_ANDROID_APP_SECRET";
        private static readonly string appIdiOS = "YOUR_IOS_APP_SECRET";

        public static MauiAppBuilder UseAppCenter(this MauiAppBuilder builder)
        {
            // The string has the form "android=…;ios=…;", and the SDK uses the entry for the
            // platform it runs on.
            AppCenter.Start(
                $"android={appIdDroid};" +
                $"ios={appIdiOS};",
                typeof(Analytics), typeof(Crashes));
            return builder;
        }
    }
}
