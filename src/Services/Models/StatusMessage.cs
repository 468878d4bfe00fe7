/*
 * Describes an airport status notice. StatusMessage names the airport and language and holds one
 * StatusMessageItem with title, text, link and epoch-millisecond dates. The item turns its publish
 * date into local time, and the message uses that time to build one combined accessibility
 * description.
 */
using System;

using IxdaLix.Enums;
using IxdaLix.Resources.Strings;
using Newtonsoft.Json;

namespace IxdaLix.Services.Models
{
    public class StatusMessage
    {
        /// <summary>
        /// GlobalName is a shared constant, separate from the per-instance Global flag.
        /// </summary>
        public const string GlobalName = "Global";

        [JsonProperty("airport")]
        public string AirportIata { get; set; }

        [JsonProperty("name")]
        public string AirportName { get; set; }

        [JsonProperty("lang")]
        public string Language { get; set; }

        public StatusMessageItem Item { get; set; }

        public bool Global { get; set; }

        /// <summary>
        /// Escaping the colon forces a literal colon instead of the culture's time separator; a
        /// missing Item leaves empty slots between the commas.
        /// </summary>
        public string StatusMessageFullAccessibilityDescription => $"{AirportName}, {AirportIata}, {Item?.PublishDateTime?.ToString("dd. MMM HH\\:mm")}, {Item?.Title}, {Item?.Description}. , {Strings.TravelsPage_StatusMessage_Accessibility2}";
    }

    public class StatusMessageItem
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public long StartDate { get; set; }

        public long ExpireDate { get; set; }

        public long PublishDate { get; set; }

        public string LinkText { get; set; }

        public string LinkUrl { get; set; }

        /// <summary>
        /// Treats PublishDate as milliseconds after the Unix epoch in UTC and converts to local
        /// time; 86400000 gives one day after the epoch before conversion. It never returns null,
        /// and zero yields the epoch itself.
        /// </summary>
        public DateTime? PublishDateTime
        {
            get
            {
                TimeSpan timeFromEpoch = System.TimeSpan.FromMilliseconds(PublishDate);
                DateTime publishDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                return publishDateTime.Add(timeFromEpoch).ToLocalTime();
            }
        }
    }
}
