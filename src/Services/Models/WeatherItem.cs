/*
 * Holds a reduced weather reading for an AlrevelAirport, with degree and symbol as strings, an
 * optional date, and its update time.
 */
using System;

namespace IxdaLix.Services.Models
{
    public class WeatherItem
    {
        public ForecastedWeather Weather { get; set; }
        public AlrevelAirport Airport { get; set; }
        public DateTime Updated { get; set; }
    }

    public class ForecastedWeather
    {
        public string Degree { get; set; }
        public string Symbol { get; set; }
        public string SymbolName { get; set; }
        public DateTime? WeatherDate { get; set; }
    }
}
