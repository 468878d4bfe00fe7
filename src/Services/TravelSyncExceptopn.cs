/*
 * An exception type carrying a message and, optionally, the exception that caused it.
 */
using System;

namespace IxdaLix.Services
{
    public class TravelSyncExceptopn : Exception
    {
        public TravelSyncExceptopn(string message) : base(message)
        {}

        /// <summary>
        /// Passing the cause to the base keeps it available as InnerException.
        /// </summary>
        public TravelSyncExceptopn(string message, Exception innerException) : base(message, innerException)
        {}
    }
}
