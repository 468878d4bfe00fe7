/*
 * Pairs a raw Weather forecast with its AlrevelAirport, IATA code string and update time.
 */
using System;

namespace IxdaLix.Services.Models
{
    public class ForecastItem
    {
        public Weather Forecast { get; set; }
        public AlrevelAirport Airport { get; set; }

        public string IntIata { get; set; }
        public DateTime Updated { get; set; }
    }
}
