/*
 * Flight legs by ID or by ID list, or an airport's flights by direction between two dates.
 */
using IxdaLix.Enums;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
	public interface IFlightWebService
	{
		Task<FormattedLegFlightItem> FlightLeg(string id);

		Task<List<FormattedFlightItem>> FlightLegs(List<string> ids);

		Task<FormattedFlightsResult> Flights(string fromIata, Direction direction, DateTime fromDate, DateTime toDate);
	}
}
