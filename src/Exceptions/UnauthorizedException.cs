using System;

namespace IxdaLix.Exceptions
{
    /// <summary>
    /// The server answered 401 Unauthorized, or the user's input was refused (the message says why).
    /// </summary>
    public class UnauthorizedException : Exception
    {
        public UnauthorizedException(string message) : base(message)
        {
        }

        public UnauthorizedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
