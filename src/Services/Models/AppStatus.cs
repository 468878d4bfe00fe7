namespace IxdaLix.Services.Models
{
    /// <summary>
    /// The operator's word on the app: the lowest version that still works, the newest one, and a
    /// message to show (e.g. a disruption of the app's services), optionally for one airport.
    /// </summary>
    public class AppStatus
    {
        public string MinimumVersion { get; set; }

        public string LatestVersion { get; set; }

        public string Message { get; set; }
    }
}
