/*
 * Reports internet connectivity on demand and raises an event when it changes.
 */
using Microsoft.Maui.Networking;

namespace IxdaLix.Services
{
	public interface IConnectivityService
	{
		event EventHandler<ConnectivityEventArgs> OnConnectionChange;
		bool IsConnectedToInternet();
	}
}
