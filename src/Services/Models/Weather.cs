/*
 * Models a weather forecast response as nested property classes: a typed Geometry with
 * coordinates, and Properties holding a WeatherMeta (update time and unit strings) plus a
 * Timeseries list. Each Timeseries entry pairs a time with WeatherData, which carries instant
 * Details and symbol summaries for the next 1, 6 and 12 hours.
 */
using System;
using System.Collections.Generic;

namespace IxdaLix.Services.Models
{
    public class Weather
    {
        public string Type { get; set; }
        public Geometry Geometry { get; set; }
        public Properties Properties { get; set; }
    }

    public class Geometry
    {
        public string Type { get; set; }
        /// <summary>
        /// A plain list of doubles with no fixed length; the order of its values is set by whatever
        /// fills it.
        /// </summary>
        public List<double> Coordinates { get; set; }
    }

    public class Properties
    {
        public WeatherMeta Meta { get; set; }
        public List<Timeseries> Timeseries { get; set; }
    }

    public class WeatherMeta
    {
        /// <summary>
        /// Non-nullable DateTime, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime Updated_at { get; set; }
        public Units Units { get; set; }
    }

    public class Units
    {
        /// <summary>
        /// Units are held as text labels, one per measured quantity, apart from
        /// UltravioletIndexClearSky, which is a long.
        /// </summary>
        public string AirPressureAtSeaLevel { get; set; }
        public string AirTemperature { get; set; }
        public string AirTemperatureMax { get; set; }
        public string AirTemperatureMin { get; set; }
        public string AirTemperaturePercentile10 { get; set; }
        public string AirTemperaturePercentile90 { get; set; }
        public string CloudAreaFraction { get; set; }
        public string CloudAreaFractionHigh { get; set; }
        public string CloudAreaFractionLow { get; set; }
        public string CloudAreaFractionMedium { get; set; }
        public string DewPointTemperature { get; set; }
        public string FogAreaFraction { get; set; }
        public string PrecipitationAmount { get; set; }
        public string PrecipitationAmountMax { get; set; }
        public string PrecipitationAmountMin { get; set; }
        public string ProbabilityOfPrecipitation { get; set; }
        public string ProbabilityOfThunder { get; set; }
        public string RelativeHumidity { get; set; }
        public long UltravioletIndexClearSky { get; set; }
        public string WindFromDirection { get; set; }
        public string WindSpeed { get; set; }
        public string WindSpeedOfGust { get; set; }
        public string WindSpeedPercentile10 { get; set; }
        public string WindSpeedPercentile90 { get; set; }
    }

    public class Timeseries
    {
        public DateTime Time { get; set; }
        public WeatherData Data { get; set; }
    }

    public class WeatherData
    {
        public Instant Instant { get; set; }
        /// <summary>
        /// Each of the three summaries is a reference that stays null when not set, so readers must
        /// null-check before reading Summary.
        /// </summary>
        public NextHours Next_1_Hours { get; set; }
        public NextHours Next_6_Hours { get; set; }
        public NextHours Next_12_Hours { get; set; }
    }

    public class Instant
    {
        public Details Details { get; set; }
    }

    public class NextHours
    {
        public WeatherSummary Summary { get; set; }
    }
    public class Details
    {
        /// <summary>
        /// All are non-nullable doubles, so a value that is never set reads as 0 and cannot be told
        /// apart from a real zero.
        /// </summary>
        public double Air_temperature { get; set; }
        public double AirTemperatureMax { get; set; }
        public double AirTemperatureMin { get; set; }
        public double PrecipitationAmount { get; set; }
        public double PrecipitationAmountMax { get; set; }
        public double PrecipitationAmountMin { get; set; }
        public double ProbabilityOfPrecipitation { get; set; }
        public double ProbabilityOfThunder { get; set; }
    }

    public class WeatherSummary
    {
        public string Symbol_code { get; set; }
    }
}
