/*
 * Synchronous Alrevel airport lookups: by IATA code, nearest to a latitude and longitude, by EnTur
 * ID, and favourite, main or full lists.
 */
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
	public interface IAlrevelAirportsService
	{
		AlrevelAirport Airport(string iata);
		AlrevelAirport ClosestAirport(double lat, double lng);
		List<AlrevelAirport> GetFavouriteAirports();
		List<AlrevelAirport> GetMainAirports();
		List<AlrevelAirport> GetAllAirports();
		string GetStorePreOrderUrl(string iata);
		AlrevelAirport AirportIsEnturStation(string enturId);
        string GetEnTurAirportNonFlightsStationID(string iata);
	}
}
