/*
 * Checks whether user location is enabled and fetches a position, both asynchronously.
 */
namespace IxdaLix.Services
{
	public interface ILocationService
	{
		Task<bool> UserLocationEnabled();
		Task<Location> GetPositionAsync();
	}
}
