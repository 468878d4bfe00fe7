using System;
using System.Net;

namespace IxdaLix.Exceptions
{
    /// <summary>
    /// The server answered with an error status that no other exception of this namespace covers.
    /// </summary>
    public class RestException : Exception
    {
        public HttpStatusCode StatusCode { get; }

        public string Body { get; }

        public RestException(HttpStatusCode statusCode, string body) : base($"{(int)statusCode} {statusCode}: {body}")
        {
            StatusCode = statusCode;
            Body = body;
        }
    }
}
