/*
 * Holds the offers stored for one airport code together with an Updated time stamp.
 */
using System;
using System.Collections.Generic;

namespace IxdaLix.Services.Models
{
    public class CachedAirportOffers
    {
        public string Iata { get; set; }

        public List<Offer> Offers { get; set; }

        public DateTime Updated { get; set; }
    }
}
