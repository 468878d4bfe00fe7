using Microsoft.Maui.Networking;

namespace IxdaLix.Services
{
    /// <summary>
    /// The phone's internet access, and its changes as OnConnectionChange.
    /// </summary>
    public class ConnectivityService : IConnectivityService
    {
        public event EventHandler<ConnectivityEventArgs> OnConnectionChange;

        public ConnectivityService()
        {
            Connectivity.ConnectivityChanged += (sender, e) =>
                OnConnectionChange?.Invoke(this, new ConnectivityEventArgs { IsConnected = e.NetworkAccess == NetworkAccess.Internet });
        }

        public bool IsConnectedToInternet() => Connectivity.NetworkAccess == NetworkAccess.Internet;
    }
}
