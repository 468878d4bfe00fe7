using System;

namespace IxdaLix.Services.Models
{
    /// <summary>
    /// Facilities cached for one airport; Updated lets callers decide when to refetch.
    /// </summary>
    public class CachedFacilities
    {
        public string Iata { get; set; }

        public DateTime Updated { get; set; }

        public Facilities Facilities { get; set; }
    }
}
