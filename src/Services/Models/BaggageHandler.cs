using System.Collections.Generic;

namespace IxdaLix.Services.Models
{
    /// <summary>
    /// A ground handler at one airport and the airlines whose lost luggage it takes care of.
    /// </summary>
    public class BaggageHandler
    {
        public string Name { get; set; }

        public string Phone { get; set; }

        public List<Airline> Airlines { get; set; }
    }
}
