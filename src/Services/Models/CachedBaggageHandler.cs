using System;
using System.Collections.Generic;

namespace IxdaLix.Services.Models
{
    /// <summary>
    /// Baggage handlers cached for one airport; Updated lets callers decide when to refetch.
    /// </summary>
    public class CachedBaggageHandler
    {
        public string Iata { get; set; }

        public DateTime Updated { get; set; }

        public List<BaggageHandler> BaggageHandlers { get; set; }
    }
}
