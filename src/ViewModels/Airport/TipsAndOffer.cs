/*
 * Pairs a list of offers with a flag marking whether they are tips.
 */
using System.Collections.Generic;
using IxdaLix.Services.Models;

namespace IxdaLix.ViewModels.Airport
{
    public class TipsAndOffer
    {
        public bool IsTips { get; set; }

        public List<Offer> Offers { get; set; }
    }
}
