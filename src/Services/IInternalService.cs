/*
 * Fetches the webcam image for an airport, given its IATA code.
 */
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
	public interface IInternalService
	{
		Task<WebcamImage> Webcam(string iata);
	}
}
