/*
 * Pairs one travel's offers with the time they were stored.
 */
using System;

namespace IxdaLix.Services.Models
{
    public class CachedTravelOffers
    {
        public string TravelId { get; set; }
        public Offers Offers { get; set; }
        public DateTime Updated { get; set; }
    }
}
