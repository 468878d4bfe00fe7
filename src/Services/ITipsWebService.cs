/*
 * Tips for a travel, cached as Offers or as a list, tips by IATA code, and cache housekeeping.
 */
using IxdaLix.Models;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
	public interface ITipsWebService
	{
		Task<Offers> GetCachedTipsForTravel(Travel travel);

		Task<List<Offer>> GetTipsForTravel(Travel travel);

        Task<List<Offer>> GetCachedTipsIata(string iata);

		void CachedTipsHousekeeping();
	}
}
