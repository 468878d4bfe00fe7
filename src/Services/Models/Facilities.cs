using System.Collections.Generic;

namespace IxdaLix.Services.Models
{
    /// <summary>
    /// The shops and the food and drink places of one airport.
    /// </summary>
    public class Facilities
    {
        public List<Facility> Shopping { get; set; }

        public List<Facility> Food { get; set; }
    }
}
