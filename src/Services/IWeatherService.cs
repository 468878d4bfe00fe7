/*
 * Cached weather for an Alrevel airport, forecasts at a given time for Alrevel or
 * coordinate-located international airports, and forecast housekeeping.
 */
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
	public interface IWeatherService
	{
		Task<WeatherItem> GetCachedWeatherForAirport(AlrevelAirport airport);

		Task<ForecastedWeather> GetCachedForecastedForAlrevelAirport(DateTime dateTime, AlrevelAirport airport);

		Task<ForecastedWeather> GetCachedForecastedForInternationalAirport(DateTime dateTime, double lat, double lng, string iata);

		void CachedForecastWeatherHousekeeping();
	}
}
