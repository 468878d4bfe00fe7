/*
 * International airport and city lookups by IATA code; only the image lookup is synchronous.
 */
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
	public interface IAirportService
	{
        Task<InternationalAirport> GetInternationalAirport(string iata);
        
        Task<InternationalAirportCity> GetInternationalAirportCity(string iata);

        string GetAirportImage(string iata);
    }
}
