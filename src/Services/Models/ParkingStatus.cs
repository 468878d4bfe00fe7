namespace IxdaLix.Services.Models
{
    /// <summary>
    /// Whether parking can be booked at an airport now; when not, ErrorMessage says why. The
    /// minutes bound the times the parking search may ask for.
    /// </summary>
    public class ParkingStatus
    {
        public string Iata { get; set; }

        public bool Valid { get; set; }

        public string ErrorMessage { get; set; }

        public int LeadTimeMinutes { get; set; }

        public int SearchValidMinutes { get; set; }
    }
}
