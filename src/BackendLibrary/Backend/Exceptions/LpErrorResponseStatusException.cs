/*
 * Carries the HTTP status of an error answer from the server.
 */
using System;
using System.Net;

namespace BackendLibrary.Backend.Exceptions
{
    public class LpErrorResponseStatusException : Exception
    {
        public HttpStatusCode StatusCode { get; private set; }

        /// <summary>
        /// Example: HttpStatusCode.NotFound gives the message "Server answered with status 404
        /// (NotFound)".
        /// </summary>
        public LpErrorResponseStatusException(HttpStatusCode statusCode) : base("Server answered with status " + (int)statusCode + " (" + statusCode + ")")
        {
            StatusCode = statusCode;
        }
    }
}
