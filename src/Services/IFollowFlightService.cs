/*
 * Followed flights: fetch the list, save a travel, or remove several flights at once.
 */
using IxdaLix.Models;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
	public interface IFollowFlightService
	{
		Task<List<EarlyBirdFlight>> GetFlights();

		Task<bool> SaveTravel(Travel travel);

		Task<bool> RemoveFlight(List<EarlyBirdFlight> flights);
	}
}
