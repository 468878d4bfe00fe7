/*
 * Per-airport facilities: a cached fetch, a two-list travel query by domestic flag and direction,
 * and housekeeping.
 */
using IxdaLix.Enums;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
	public interface IFacilitiesWebService
	{
		Task<Facilities> GetCachedFacilitiesIata(string iata);

		Task<(List<Facility>, List<Facility>)> GetFacilitiesTravel(string iata, bool isDomestic, Direction direction);

		void CachedFacilitiesHousekeeping();
	}
}
