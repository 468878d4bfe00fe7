using IxdaLix.AppAnalytics;

namespace IxdaLix.Extensions
{
    /// <summary>
    /// Helpers callable on any object: null and type checks, and crash reporting tagged with the
    /// caller's class name.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// True when the value is null.
        /// </summary>
        public static bool Not(this object value)
        {
            return value == null;
        }

        /// <summary>
        /// True when the value is not a T (null included).
        /// </summary>
        public static bool Not<T>(this object value)
        {
            return !(value is T);
        }

        /// <summary>
        /// Sends the exception to crash reporting with the caller's class name and the given method
        /// name. Reporting never throws: a failure inside it is only written to the debug output, so
        /// it is safe inside catch blocks.
        /// </summary>
        public static void AppCenterCrashReport(this object caller, string method, Exception ex, Dictionary<string, string> extra = null)
        {
            try
            {
                AppCenterDebug.AppCenterCrashReport(caller?.GetType().Name, method, ex, extra);
            }
            catch (Exception reportException)
            {
                System.Diagnostics.Debug.WriteLine($"{caller?.GetType().Name}.{method}: {ex} (report failed: {reportException.Message})");
            }
        }
    }
}
