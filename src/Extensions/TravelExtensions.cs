using IxdaLix.Enums;
using IxdaLix.Models;

namespace IxdaLix.Extensions
{
    /// <summary>
    /// Helpers on a followed travel.
    /// </summary>
    public static class TravelExtensions
    {
        /// <summary>
        /// The UTC time that matters for the travel's context: the scheduled departure for a
        /// departing travel, the scheduled arrival for a pickup. DateTime.MinValue when unknown, as
        /// in SearchTravelViewModel.
        /// </summary>
        public static DateTime GetUtcScopedDateTime(this Travel travel)
        {
            var flight = travel?.Flight;
            if (flight == null)
            {
                return DateTime.MinValue;
            }

            return travel.TravelContext.ToDirection() == Direction.Departure
                ? flight.Departure?.FlightDepartureDate ?? DateTime.MinValue
                : flight.Arrival?.FlightArrivalDate ?? DateTime.MinValue;
        }
    }
}
