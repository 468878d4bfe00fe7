using System;

namespace IxdaLix.Exceptions
{
    /// <summary>
    /// The request could not reach the server: no connection, a refused connection or a timeout.
    /// </summary>
    public class NoInternetException : Exception
    {
        public NoInternetException(string message) : base(message)
        {
        }

        public NoInternetException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
