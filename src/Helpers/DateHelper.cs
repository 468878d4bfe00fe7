/*
 * Turns dates and durations into localized display text and screen-reader text. The string
 * overloads parse with DateTime.Parse and delegate to the DateTime overloads, so unparseable text
 * throws FormatException.
 */
using System;
using IxdaLix.ViewModels;
using IxdaLix.ViewModels.Entur;
using IxdaLix.Services.Models;
using IxdaLix.Resources.Strings;

namespace IxdaLix.Helpers
{
    public static class DateHelper
    {
        public static string GetTimeRange(string startDate, string endDate)
        {
            var from = DateTime.Parse(startDate);
            var to = DateTime.Parse(endDate);

            return GetTimeRange(from, to);
        }

        /// <summary>
        /// Reads the Hours and Minutes components, not the totals, so whole days are dropped: a
        /// span of 1 day 2 h 5 min formats as 2 hours and 5 minutes. Spans under an hour, including
        /// negative ones, take the minutes-only branch.
        /// </summary>
        public static string GetTimeRange(DateTime startDate, DateTime endDate)
        {
            TimeSpan ts = endDate.Subtract(startDate);
            if (ts.Hours < 1)
                return $"{ts.Minutes} {Strings.Date_Min}";

            return $"{ts.Hours}{Strings.Date_h} {ts.Minutes} {Strings.Date_Min}";
        }

        public static string GetTimeRangeVoiceOver(string startDate, string endDate)
        {
            var from = DateTime.Parse(startDate);
            var to = DateTime.Parse(endDate);

            return GetTimeRangeVoiceOver(from, to);
        }

        /// <summary>
        /// Spoken variant, using full words instead of abbreviations; the hour word is singular
        /// only when Hours is exactly 1.
        /// </summary>
        public static string GetTimeRangeVoiceOver(DateTime startDate, DateTime endDate)
        {
            TimeSpan ts = endDate.Subtract(startDate);
            if (ts.Hours < 1)
                return $"{ts.Minutes} {Strings.Date_Minutes}";

            var hoursWord = (ts.Hours == 1) ? Strings.Date_Hour : Strings.Date_Hours;

            return $"{ts.Hours}{hoursWord} {ts.Minutes} {Strings.Date_Minutes}";
        }

        public static string HumanizedDate(string date)
        {
            var formattedDate = DateTime.Parse(date);
            return HumanizedDate(formattedDate);
        }

        /// <summary>
        /// Compares only the date part against the device's local today. Other dates use day number
        /// and abbreviated month in the current culture, e.g. 5 March as "5. Mar" under an English
        /// culture.
        /// </summary>
        public static string HumanizedDate(DateTime date)
        {
            if (date.Date == DateTime.Today)
                return Strings.Date_Today;

            if (date.Date == DateTime.Today.AddDays(1))
                return Strings.Date_Tomorrow;

            return date.ToString("d. MMM");
        }
    }
}
