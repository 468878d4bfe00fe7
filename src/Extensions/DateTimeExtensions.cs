using System.Globalization;
using IxdaLix.Resources.Strings;

namespace IxdaLix.Extensions
{
    /// <summary>
    /// Rounding and display of dates and times. Texts use the culture the strings are shown in.
    /// </summary>
    public static class DateTimeExtensions
    {
        static CultureInfo DisplayCulture => Strings.Culture ?? CultureInfo.CurrentUICulture;

        /// <summary>
        /// Rounds up to the next multiple of the interval, e.g. 10:05 with 30 minutes gives 10:30;
        /// a time already on a multiple stays. The Kind is kept.
        /// </summary>
        public static DateTime RoundUp(this DateTime dateTime, TimeSpan interval)
        {
            if (interval.Ticks <= 0)
            {
                return dateTime;
            }

            long ticks = (dateTime.Ticks + interval.Ticks - 1) / interval.Ticks * interval.Ticks;
            return new DateTime(ticks, dateTime.Kind);
        }

        /// <summary>
        /// Rounds up to the next half hour, e.g. 10:31 gives 11:00.
        /// </summary>
        public static DateTime RoundUpHalfHour(this DateTime dateTime)
        {
            return dateTime.RoundUp(TimeSpan.FromMinutes(30));
        }

        /// <summary>
        /// Rounds to the nearest multiple of the given minutes, e.g. 10:14 with 30 gives 10:00 and
        /// 10:15 gives 10:30.
        /// </summary>
        public static TimeSpan RoundToNearestMinutes(this TimeSpan time, int minutes)
        {
            if (minutes <= 0)
            {
                return time;
            }

            return TimeSpan.FromMinutes(Math.Round(time.TotalMinutes / minutes, MidpointRounding.AwayFromZero) * minutes);
        }

        /// <summary>
        /// Full date and time for screen readers, e.g. "Monday 5 March 2025 14:30" in English.
        /// </summary>
        public static string GetFormattedFullDate(this DateTime dateTime)
        {
            return dateTime.ToString("dddd d. MMMM yyyy HH:mm", DisplayCulture);
        }

        /// <summary>
        /// Short date and time, e.g. "05.03.2025 14:30".
        /// </summary>
        public static string GetFormattedShortDate(this DateTime dateTime)
        {
            return dateTime.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Time of day as "HH:mm".
        /// </summary>
        public static string GetFormattedTime(this DateTime dateTime)
        {
            return dateTime.ToString("HH:mm", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "Today" or "Tomorrow" (localised) for those days, otherwise the date in the given format.
        /// The date is compared with the device's local today.
        /// </summary>
        public static string HumanIfTodayOrTomorrow(this DateTime dateTime, string format)
        {
            if (dateTime.Date == DateTime.Today)
            {
                return Strings.Date_Today;
            }

            if (dateTime.Date == DateTime.Today.AddDays(1))
            {
                return Strings.Date_Tomorrow;
            }

            return dateTime.ToString(format, DisplayCulture);
        }

        /// <summary>
        /// Heading for a month of travels: the date in the given format (e.g. "MMMM" gives the month
        /// name) with a capital first letter; the year is added for months before the current one,
        /// so old months are told apart from this year's.
        /// </summary>
        public static string HumanIfThisMonthOrFuture(this DateTime dateTime, string format)
        {
            var thisMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            var text = dateTime.Date >= thisMonth
                ? dateTime.ToString(format, DisplayCulture)
                : dateTime.ToString(format + " yyyy", DisplayCulture);

            return text.Length > 0 ? char.ToUpper(text[0], DisplayCulture) + text.Substring(1) : text;
        }
    }
}
