/*
 * Computes the great-circle distance in kilometres between two latitude/longitude points given in
 * degrees, using the haversine formula over a spherical earth.
 */
using System;
using System.Linq;

namespace IxdaLix.Helpers
{
    public static class GeoCodeCalc
    {
        /// <summary>
        /// Every distance scales linearly with this radius.
        /// </summary>
        public const double EarthRadiusInKilometers = 6367.0;

        /// <summary>
        /// Degrees to radians, e.g. 180 becomes π.
        /// </summary>
        public static double ToRadian(double val)
        {
            return val * (Math.PI / 180);
        }

        // Haversine Formula
        // http://stackoverflow.com/questions/366790/calculate-distance-between-two-geocoordinates         
        public static double DiffRadian(double val1, double val2)
        {
            // The sign depends on argument order, but the formula squares the sine, so the sign
            // does not affect the distance.
            return ToRadian(val2) - ToRadian(val1);
        }

        public static double CalcDistance(double lat1, double lng1, double lat2, double lng2)
        {
            // Math.Min clamps the root to 1 because rounding can push it slightly above 1, where
            // Asin returns NaN. One degree of latitude apart gives 6367 × π/180 ≈ 111.1 km.
            return GeoCodeCalc.EarthRadiusInKilometers * 2 *
                Math.Asin(Math.Min(1, Math.Sqrt((
                        Math.Pow(Math.Sin((GeoCodeCalc.DiffRadian(lat1, lat2)) / 2.0), 2.0) + Math.Cos(GeoCodeCalc.ToRadian(lat1)) *
                            Math.Cos(GeoCodeCalc.ToRadian(lat2)) *
                            Math.Pow(Math.Sin((GeoCodeCalc.DiffRadian(lng1, lng2)) / 2.0), 2.0)))));
        }
    }
}
