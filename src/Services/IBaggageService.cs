/*
 * Fetches baggage handlers for one airport, by IATA code, asynchronously.
 */
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
	public interface IBaggageService
	{
		Task<List<BaggageHandler>> GetCachedBaggageHandlersIata(string iata);
	}
}
