namespace IxdaLix.Services
{
    /// <summary>
    /// Raised by IConnectivityService when the internet access comes or goes.
    /// </summary>
    public class ConnectivityEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }
}
