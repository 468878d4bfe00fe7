namespace IxdaLix.Services.Models
{
    /// <summary>
    /// The cities and countries of a trip, which the AI suggestions are asked about.
    /// </summary>
    public class TravelMetaData
    {
        public string FromCity { get; set; }

        public string FromCountry { get; set; }

        public string ToCity { get; set; }

        public string ToCountry { get; set; }
    }
}
