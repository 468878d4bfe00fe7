/*
 * Treats two facility categories as equal when their Id values are equal, and gives every object
 * the same hash, so hash-based lookups fall back to Equals.
 */
using System;
using System.Collections.Generic;
using IxdaLix.Services.Models;

namespace IxdaLix.Helpers.Comparers
{
    public class FacilityEqualityComparer : IEqualityComparer<FacilityCategory>
    {
        public bool Equals(FacilityCategory x, FacilityCategory y)
        {
            return x.Id.Equals(y.Id);
        }

        public int GetHashCode(FacilityCategory obj)
        {
            return -1;
        }
    }
}
