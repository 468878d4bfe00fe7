using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxdaLix.Models;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
    /// <summary>
    /// The signed-in user's followed flights on the operator's follow-flight API. A list that can't
    /// be read gives null (the travel service then refreshes the local list only); a save or a
    /// removal that fails gives false.
    /// </summary>
    public class FollowFlightService : BaseRestService, IFollowFlightService
    {
        private const string baseUrl = "https://api.airportoperator.example/followflight-api/v1";

        public async Task<List<EarlyBirdFlight>> GetFlights()
        {
            try
            {
                return await GetJsonAsync<List<EarlyBirdFlight>>($"{baseUrl}/flights", null, true);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<bool> SaveTravel(Travel travel)
        {
            try
            {
                var flight = travel.Flight;
                var earlyBirdFlight = new EarlyBirdFlight
                {
                    FlightLegId = flight.Id,
                    FlightId = flight.FlightIds?.FirstOrDefault()?.FlightId,
                    ScheduleTime = flight.Departure?.FlightDepartureDate,
                    OperatingAirlineIATA = flight.FlightIds?.FirstOrDefault()?.AirlineIata,
                    DepartureAirportIATA = flight.Departure?.AirportIata,
                    ArrivalAirportIATA = flight.Arrival?.AirportIata,
                    Metadata = new MetadataObj { Added = DateTime.UtcNow, Intention = travel.TravelContext }
                };
                await PostDataAsync<EarlyBirdFlight>($"{baseUrl}/flights", earlyBirdFlight, null, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The flights left after the removal are sent; they replace the user's list.
        /// </summary>
        public async Task<bool> RemoveFlight(List<EarlyBirdFlight> flights)
        {
            try
            {
                return await PutDataAsync($"{baseUrl}/flights", flights, null, true);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
