using System.Collections.Generic;

namespace IxdaLix.Services.Models
{
    /// <summary>
    /// The flights at an airport in one direction and time window, as the flight API lists them.
    /// </summary>
    public class FormattedFlightsResult
    {
        public List<FormattedFlightItem> Flights { get; set; }
    }
}
