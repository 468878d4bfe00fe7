/*
 * Shares a flight travel card view model as a simple SMS, returning a bool.
 */
using IxdaLix.ViewModels;

namespace IxdaLix.Services.ShareService
{
	public interface IShareService
	{
		Task<bool> ShareFlightSimpleSms(FlightTravelCardViewModel message);
    }
}
