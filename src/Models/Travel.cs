/*
 * Pairs a followed flight with its context, its facilities and its transport trips. Identity is
 * the context plus the flight id, and equality and hashing both use only that Id. The ToDirection
 * extension maps pickup to Arrival and every other context to Departure.
 */
using System;
using System.Collections.Generic;
using IxdaLix.Enums;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels;
using IxdaLix.ViewModels.Entur;

namespace IxdaLix.Models
{
    public static class TravelContextMethods
    {
        public static Direction ToDirection(this TravelContext travelContext)
        {
            return (travelContext == TravelContext.pickup)
                ? Direction.Arrival
                : Direction.Departure;
        }    
    }
    
    public class Travel : IEquatable<Travel>
    {
        /// <summary>
        /// Built on each read, e.g. context pickup with flight id "X1" gives "pickup_X1"; reading
        /// it with Flight unset throws NullReferenceException.
        /// </summary>
        public string Id => $"{TravelContext}_{Flight.Id}";
    
        public TravelContext TravelContext { get; set; }

        public FormattedFlightItem Flight { get; set; }

        public EarlyBirdFlight EarlyBirdFlight { get; set; }

        public List<FacilityViewModel> Facilities { get; set; }

        public List<PublicTransportTripViewModel> Transports { get; set; }

        public bool PushSubscribed { get; set; }

        /// <summary>
        /// A null argument makes obj?.Id null, and Id.Equals(null) is false, so null never equals a
        /// Travel.
        /// </summary>
        public bool Equals(Travel obj)
        {
            return Id.Equals(obj?.Id);
        }

        public override int GetHashCode()
        {
            // Hashes the Id only, so travels equal by Id hash alike.
            return Id.GetHashCode();
        }
    
        public override string ToString()
        {
            return $"[Travel: Id={Id}, Context: {TravelContext}, EarlyBirdFlight: {EarlyBirdFlight}], Flight: {Flight?.Id}";
        }    
    }
}
