/*
 * Fetches hotels either with no argument or for one IATA code.
 */
namespace IxdaLix.Services
{
	public interface IHotelService
	{
		Task<List<Hotel>> GetHotels();

	    Task<List<Hotel>> GetHotels(string iata);
    }
}
