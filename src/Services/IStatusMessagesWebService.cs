/*
 * Fetches status messages either with no argument or for one IATA code.
 */
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
	public interface IStatusMessagesWebService
	{
		Task<List<StatusMessage>> GetStatusMessages();

		Task<List<StatusMessage>> GetStatusMessageFor(string iata);
	}
}
