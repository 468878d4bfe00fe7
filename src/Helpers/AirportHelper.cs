/*
 * Answers yes/no questions about airport codes by matching them against fixed lists held in code.
 * Matching uses string.Equals, which is ordinal and case-sensitive, so "osl" does not match "OSL".
 */
using System;
using IxdaLix.Extensions;

namespace IxdaLix.Helpers
{
    public static class AirportHelper
    {
        public static bool AirportHasSecurityQeueDataAndWebcam(string airport) 
        {
            var supportedAirports = new[] { "OSL", "SVG" };
            return IsSupported(airport, supportedAirports);
        }

        public static bool AirportHasWebcamOnly(string airport) 
        {
            return false;
        }

        /// <summary>
        /// Unlike the list checks, there is no presence guard here, so a null code throws
        /// NullReferenceException instead of returning false.
        /// </summary>
        public static bool AirportIsOSL(string iata)
        {
            return iata.Equals("OSL");
        }

        public static bool AirportIsBAirport(string iata)
        {
            var supportedAirports = new[] { "BGO", "BOO", "KRS", "SVG", "TOS", "TRD", "AES" };
            return IsSupported(iata, supportedAirports);
        }

        /// <summary>
        /// Input that the NotPresent extension flags returns false before any comparison. The loop
        /// does not stop at a hit but keeps OR-ing, so "SVG" found at index 3 keeps the result true
        /// through the remaining entries.
        /// </summary>
        static bool IsSupported(string airport, string[] supportedList)
        {
            if (airport.NotPresent()) return false;

            bool result = false;

            for (int i = 0; i < supportedList.Length; i++)
            {
                result = result || (airport.Equals(supportedList[i]));
            }

            return result;
        }
    }
}
