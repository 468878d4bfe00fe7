/*
 * Fetches information items either with no argument or for one IATA code.
 */
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
	public interface IInformationService
	{
		Task<List<Information>> GetInformation();

		Task<List<Information>> GetInformation(string iata);
	}
}
