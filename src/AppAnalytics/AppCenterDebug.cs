/*
 * Reports a caught exception to App Center Crashes together with caller, build, login, location
 * and environment properties. AppCenterCrashReport fills the given or a new dictionary, sends it
 * with TrackError, then passes the caller, method name and exception text to the private Debug
 * helper.
 */
using System;
using System.Collections.Generic;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Services;

namespace IxdaLix.AppAnalytics
{
    public static class AppCenterDebug
    {
        public static void AppCenterCrashReport(string className, string methodName, Exception ex, Dictionary<string, string> extraData = null)
        {
            if (extraData == null)
            {
                extraData = new Dictionary<string, string>();
            }
            // Empty or missing names are stored as the literal text "null"; a dictionary passed in
            // by the caller receives these keys too.
            extraData["caller"] = className.IsPresent() ? className : "null";
            extraData["callerKey"] = methodName.IsPresent() ? methodName : "null";
            extraData["appBuildNumber"] = $"v{Settings.VersionString} (b{Settings.BuildString})";
            extraData["isLoggedIn"] = ProfileCore.UserLoggedIn.ToString();
            extraData["LocationEnabled"] = LocationService.LocationEnabled.ToString();
            extraData["environment"] = "RELEASE";
            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, extraData);
            Debug(extraData["caller"], "{0}, Exception: {1}", extraData["callerKey"], ex.ToString());
        }

        static void Debug(string caller, string format, params object[] values)
        {
        }
    }
}
