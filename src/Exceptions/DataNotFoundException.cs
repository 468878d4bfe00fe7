using System;

namespace IxdaLix.Exceptions
{
    /// <summary>
    /// The server answered 404 Not Found.
    /// </summary>
    public class DataNotFoundException : Exception
    {
        public DataNotFoundException(string message) : base(message)
        {
        }

        public DataNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
