/*
 * App status, with iata defaulting to null, plus parking validity and status for one airport or
 * for all.
 */
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
	public interface IAppInformationService
	{
		Task<AppStatus> GetAppStatus(string iata = null);

		Task<bool> HasIataValidParking(string iata);

        public Task<ParkingStatus> GetParkingStatus(string iata);

        public  Task<ParkingStatus> GetParkingStatusAll();

    }
}
