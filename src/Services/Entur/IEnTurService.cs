/*
 * EnTur lookups: a generic query whose result type the caller picks, station search by place, and
 * updated trip routes.
 */
using IxdaLix.Services.Models;
using IxdaLix.ViewModels.Entur;

namespace IxdaLix.Services.Entur
{
	public interface IEnTurService
	{
		Task<T> Query<T>(string query);

		Task<Stations> GetStations(string place);

		Task<List<PublicTransportTripViewModel>> UpdatedRoutes();
	}
}
