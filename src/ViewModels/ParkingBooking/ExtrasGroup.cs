/*
 * A named list of offer lines, so a set of extras can be shown as one titled group.
 */
using System.Collections.Generic;

namespace IxdaLix.ViewModels.ParkingBooking
{
    public class ExtrasGroup : List<OfferlineViewmodel>
    {
        public string Name { get; private set; }

        public ExtrasGroup(string name, List<OfferlineViewmodel> offerlines) : base(offerlines)
        {
            Name = name;
        }
    }
}
