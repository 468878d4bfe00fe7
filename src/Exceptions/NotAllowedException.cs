using System;

namespace IxdaLix.Exceptions
{
    /// <summary>
    /// The server answered 403 Forbidden or 405 Method Not Allowed.
    /// </summary>
    public class NotAllowedException : Exception
    {
        public NotAllowedException(string message) : base(message)
        {
        }

        public NotAllowedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
