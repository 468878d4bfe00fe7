using System.Collections.Generic;

namespace IxdaLix.Services.Models
{
    /// <summary>
    /// The special assistance service: the airports that offer it, where its SMS requests go and
    /// the confirmation text.
    /// </summary>
    public class Assistant
    {
        public List<AssistantAirport> Airport { get; set; }

        public AssistantInfo Service { get; set; }

        /// <summary>
        /// What the confirmation page says once the request has gone.
        /// </summary>
        public SmsSentText SmsSentText { get; set; }
    }

    public class AssistantAirport
    {
        public string Iata { get; set; }
    }

    public class AssistantInfo
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public string SmsNumber { get; set; }
    }
}
