/*
 * Queue time at one airport area, in seconds and as text, with availability, update time and a
 * rounded-minute form.
 */
using System;

namespace IxdaLix.Services.Models
{
    public class QueueTimeDTO : IComparable
    {
        public string AirportIata { get; set; }

        public string Area { get; set; }

        public int TimeSecond { get; set; }

        public string TimeText { get; set; }

        public bool IsAvailable { get; set; }

        public DateTime LastUpdated { get; set; }

        public int TimeMinutesRounded { get; set; }

        public string TimeTextMinutes { get; set; }

        /// <summary>
        /// Orders by TimeSecond ascending, so sorting puts the shortest queue first; the argument
        /// must be another QueueTimeDTO, as null or any other object throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            return TimeSecond.CompareTo(((QueueTimeDTO)obj).TimeSecond);
        }
    }
}
