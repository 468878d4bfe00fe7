/*
 * Fetches the queue time item for one airport by IATA code.
 */
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
	public interface IQueueWebService
	{
		Task<QueueTimeItem> GetQueueTime(string iata);
	}
}
