using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
    /// <summary>
    /// Security queue times; the longest available queue of the airport is the one shown. Null
    /// when there is none or it can't be fetched.
    /// </summary>
    public class QueueWebService : BaseRestService, IQueueWebService
    {
        private const string baseUrl = "https://api.airports.example/app-api/v1";

        public async Task<QueueTimeItem> GetQueueTime(string iata)
        {
            try
            {
                var queues = await GetJsonAsync<List<QueueTimeDTO>>($"{baseUrl}/queue-times?iata={iata}");
                var queue = queues?.Where(q => q.AirportIata == iata && q.IsAvailable).Max();
                return queue is null ? null : new QueueTimeItem(queue.TimeText);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
