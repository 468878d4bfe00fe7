namespace IxdaLix.Services.Models
{
    /// <summary>
    /// An airline's lost-luggage contacts. A record, so that the same airline listed by two
    /// handlers is one entry after Distinct().
    /// </summary>
    public record Airline
    {
        public string Name { get; set; }

        public string Iata { get; set; }

        public string LocalNumber { get; set; }

        public string Phone { get; set; }

        public string Email { get; set; }

        public string WebSite { get; set; }

        /// <summary>
        /// Address of the airline's claim scheme for lost luggage.
        /// </summary>
        public string Scheme { get; set; }

        public Uri ImageUrl { get; set; }
    }
}
