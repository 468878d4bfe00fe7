/*
 * Fetches weather from the MET Norway locationforecast API and keeps results in two lists held in
 * Settings: current weather per airport, and forecasts looked up by airport or by an international
 * IATA code. Cache readers reuse an entry until it is older than ThresholdMinutes, then fetch
 * again and assign the list back to Settings. GetClosestForecast picks the timeseries entry
 * nearest a requested time, and the two Resolve methods turn a MET symbol code into an image file
 * name and a localized label.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Resources.Strings;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
    public class WeatherService : BaseRestService, IWeatherService
    {
        /// <summary>
        /// Age limit for both caches; an entry updated at 10:00 is reused at 10:30 and refetched at
        /// 10:31, since the test is strictly greater than 30.
        /// </summary>
        private const int ThresholdMinutes = 30;
        private async Task<ForecastedWeather> GetWeatherForAirport(AlrevelAirport airport)
        {
            try
            {
                // Coordinates are turned to text with any comma replaced by a dot, so cultures
                // with a comma decimal separator still send e.g. 59.91 instead of 59,91.
                var forecast = await GetJsonAsync<Weather>($"https://api.met.no/weatherapi/locationforecast/2.0/compact?lat={airport.Latitude.ToString().Replace(',', '.')}&lon={airport.Longitude.ToString().Replace(',', '.')}&altitude={airport.Altitude}", null, false);

                if (forecast is null)
                    return null;

                try
                {
                    // Temperature comes from the first timeseries entry, while the symbol comes
                    // from the first entry whose one-hour summary has a code; First throws on an
                    // empty list and the inner catch turns that into null.
                    var currentForecast = forecast.Properties.Timeseries.First();

                    var weatherCode = forecast.Properties.Timeseries.FirstOrDefault(x => x.Data.Next_1_Hours.Summary.Symbol_code != null)?.Data.Next_1_Hours.Summary.Symbol_code;

                    var result = new ForecastedWeather
                    {
                        Degree = $"{Math.Round(currentForecast.Data.Instant.Details.Air_temperature)}°",
                        Symbol = ResolveSymbolFromWather(weatherCode),
                        SymbolName = ResolveTextFromWather(weatherCode)
                    };

                    return result;
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<WeatherItem> GetCachedWeatherForAirport(AlrevelAirport airport)
        {
            var oldWeather = Settings.Weather;
            // Looks up the cached current-weather entry by IATA code.
            var weather = oldWeather?.FirstOrDefault(w => w.Airport.Iata == airport.Iata);

            if (weather is not null)
            {
                var span = DateTime.Now - weather.Updated;

                // A stale entry is refreshed in place; the fetched value is stored even when it is
                // null, and the entry is returned either way.
                if (span.TotalMinutes > ThresholdMinutes)
                {
                    weather.Weather = await GetWeatherForAirport(airport);
                    weather.Updated = DateTime.Now;
                    weather.Airport = airport;

                    // Assigning the same list back makes the Settings setter run with the changed
                    // entry.
                    Settings.Weather = oldWeather;
                }

                return weather;
            }

            // With no cached entry, a failed fetch returns null and nothing is added to the list.
            var newForecast = await GetWeatherForAirport(airport);

            if (newForecast != null)
            {
                var newWeatherItem = new WeatherItem { Weather = newForecast, Updated = DateTime.Now, Airport = airport };
                oldWeather.Add(newWeatherItem);

                Settings.Weather = oldWeather;
                return newWeatherItem;
            }
            
            return null;
        }

        public async Task<ForecastedWeather> GetCachedForecastedForAlrevelAirport(DateTime dateTime, AlrevelAirport airport)
        {
            return await GetCachedForecastedForAirport(dateTime, airport);
        }

        public async Task<ForecastedWeather> GetCachedForecastedForInternationalAirport(DateTime dateTime, double lat, double lng, string iata)
        {
            return await GetCachedForecastedForAirport(dateTime, null, lat, lng, iata);
        }

        /// <summary>
        /// Shared cache path for both public forecast methods: Alrevel airports arrive with airport
        /// set, international ones with only lat, lng and iata.
        /// </summary>
        private async Task<ForecastedWeather> GetCachedForecastedForAirport(DateTime dateTime, AlrevelAirport airport = null, double? lat = null, double? lng = null, string iata = null)
        {
            var oldForecast = Settings.Forecast;
            // An entry matches either by Alrevel airport IATA, when both sides have an airport, or
            // by its stored international IATA code equalling iata.
            var weather = oldForecast?.FirstOrDefault(w => (w.Airport != null && airport != null && w.Airport.Iata == airport.Iata) || (w.IntIata.IsPresent() && w.IntIata.Equals(iata)));

            if (weather is not null)
            {
                var span = DateTime.Now - weather.Updated;

                if (span.TotalMinutes > ThresholdMinutes)
                {
                    // On a stale entry a failed fetch returns null and leaves the old entry as it
                    // was; a successful one replaces the forecast and the identifying fields.
                    var newWeather = await GetForecastForAirport(airport, lat, lng);

                    if (newWeather is null)
                        return null;

                    weather.Forecast = newWeather;
                    weather.Updated = DateTime.Now;
                    weather.Airport = airport;
                    weather.IntIata = iata;

                    Settings.Forecast = oldForecast;
                }

                // The whole timeseries is cached, so each call picks the entry for its own
                // dateTime from the same fetched forecast.
                return GetClosestForecast(weather.Forecast, dateTime);
            }

            var newForecast = await GetForecastForAirport(airport, lat, lng);

            if (newForecast != null)
            {
                var newWeatherItem = new ForecastItem { Forecast = newForecast, Updated = DateTime.Now, Airport = airport,IntIata = iata };
                oldForecast.Add(newWeatherItem);

                Settings.Forecast = oldForecast;

                return GetClosestForecast(newWeatherItem.Forecast, dateTime);
            }

            return null;
        }

        /// <summary>
        /// Airport coordinates and altitude take priority; raw lat and lng are used only when both
        /// are given, and with neither the result is null.
        /// </summary>
        private async Task<Weather> GetForecastForAirport(AlrevelAirport airport = null, double? lat = null, double? lng = null)
        {
            try
            {
                Weather forecast = null;
                
                if (airport is not null)
                    forecast = await GetJsonAsync<Weather>("https://api.met.no/weatherapi/locationforecast/2.0/compact?lat=" + airport.Latitude.ToString().Replace(',', '.') + "&lon=" + airport.Longitude.ToString().Replace(',', '.') + "&altitude=" + airport.Altitude, null, false);
                
                else if (lat.HasValue && lng.HasValue)
                    forecast = await GetJsonAsync<Weather>("https://api.met.no/weatherapi/locationforecast/2.0/compact?lat=" + lat.ToString().Replace(',', '.')+ "&lon=" + lng.ToString().Replace(',', '.'), null, false);
                
                return forecast;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Scans every timeseries entry for the smallest absolute tick distance to dateTime; with
        /// entries at 12:00 and 13:00 and a target of 12:40 the distances are 40 and 20 minutes, so
        /// 13:00 wins, and the strict less-than keeps the earlier entry on a tie.
        /// </summary>
        private ForecastedWeather GetClosestForecast(Weather weather, DateTime dateTime)
        {
            try
            {
                Timeseries closestForecast = null;
                var smallestTimeDiff = long.MaxValue;
                foreach (var currentForecast in weather.Properties.Timeseries)
                {
                    if (Math.Abs(currentForecast.Time.Ticks - dateTime.Ticks) < smallestTimeDiff)
                    {
                        smallestTimeDiff = Math.Abs(currentForecast.Time.Ticks - dateTime.Ticks);
                        closestForecast = currentForecast;
                    }
                }

                // A target later than the last entry is past the forecast's range, so null is
                // returned instead of that final entry.
                if (closestForecast is null || weather.Properties.Timeseries.LastOrDefault().Time < dateTime)
                    return null;

                var weatherCode = GetFirstWeatherSymbolForForecast(closestForecast);

                var result = new ForecastedWeather
                {
                    Degree = $"{Math.Round(closestForecast.Data.Instant.Details.Air_temperature)}°",
                    Symbol = ResolveSymbolFromWather(weatherCode),
                    SymbolName = ResolveTextFromWather(weatherCode),
                    WeatherDate = closestForecast.Time
                };

                return result;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Takes the summary of the shortest period present, checking one, six then twelve hours,
        /// and returns empty when none is present.
        /// </summary>
        private string GetFirstWeatherSymbolForForecast(Timeseries forecast)
        {
            if (forecast.Data.Next_1_Hours != null)
                return forecast.Data.Next_1_Hours.Summary.Symbol_code;

            if (forecast.Data.Next_6_Hours != null)
                return forecast.Data.Next_6_Hours.Summary.Symbol_code;

            if (forecast.Data.Next_12_Hours != null)
                return forecast.Data.Next_12_Hours.Summary.Symbol_code;

            return string.Empty;
        }

        /// <summary>
        /// Only the part before the first underscore is matched, so "rainshowers_day" and
        /// "rainshowers_night" both become "rainshowers_day.png"; codes not listed fall back to
        /// "cloudy.png".
        /// </summary>
        private string ResolveSymbolFromWather(string weatherCode)
        {
            var parsedWeatherCode = weatherCode.Contains('_') ? weatherCode.Split('_', StringSplitOptions.None).First() : weatherCode;
            return parsedWeatherCode switch
            {
                "clearsky" => "clearsky_day.png",
                "cloudy" or "fog" => "cloudy.png",
                "fair" or "partlycloudy" => "fair_day.png",
                "heavyrain" => "heavyrain.png",
                "rain" => "rain.png",
                "heavyrainandthunder" or "heavyrainshowersandthunder" or "rainandthunder" or "rainshowersandthunder" or "snowandthunder" => "rainandthunder.png",
                "rainshowers" or "heavyrainshowers" => "rainshowers_day.png",
                "sleetshowers" => "sleetshowers_day.png",
                "snowshowers" => "snowshowers_day.png",
                "sleet" => "sleet.png",
                "snow" => "snow.png",
                _ => "cloudy.png"
            };
        }

        /// <summary>
        /// Uses the same prefix rule and groups as the symbol mapping, so each icon and its label
        /// stay in step; codes not listed get the cloudy text.
        /// </summary>
        private string ResolveTextFromWather(string weatherCode)
        {
            var parsedWeatherCode = weatherCode.Contains('_') ? weatherCode.Split('_', StringSplitOptions.None).First() : weatherCode;
            return parsedWeatherCode switch
            {
                "clearsky" => Strings.Weather_Clearsky,
                "cloudy" or "fog" => Strings.Weather_Cloudy,
                "fair" or "partlycloudy" => Strings.Weather_PartlyCloudy,
                "heavyrain" => Strings.Weather_HeavyRain,
                "rain" => Strings.Weather_Rain,
                "heavyrainandthunder" or "heavyrainshowersandthunder" or "rainandthunder" or "rainshowersandthunder" or "snowandthunder" => Strings.Weather_RainThunder,
                "rainshowers" or "heavyrainshowers" => Strings.Weather_RainShowers,
                "sleetshowers" => Strings.Weather_SleetShowers,
                "snowshowers" => Strings.Weather_SnowShowers,
                "sleet" => Strings.Weather_Sleet,
                "snow" => Strings.Weather_Snow,
                _ => Strings.Weather_Cloudy,
            };
        }

        /// <summary>
        /// Removes entries from both lists whose last update is more than ThresholdMinutes old and
        /// assigns each list back to Settings.
        /// </summary>
        public void CachedForecastWeatherHousekeeping()
        {
            var oldForecast = Settings.Forecast;
            oldForecast.RemoveAll(t => (DateTime.Now - t.Updated).TotalMinutes > ThresholdMinutes);
            Settings.Forecast = oldForecast;

            var oldWeather = Settings.Weather;
            oldWeather.RemoveAll(t => (DateTime.Now - t.Updated).TotalMinutes > ThresholdMinutes);
            Settings.Weather = oldWeather;
        }
    }
}
