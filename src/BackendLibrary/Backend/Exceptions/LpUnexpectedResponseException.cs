using System;
using BackendLibrary.Backend.Network.Responses;

namespace BackendLibrary.Backend.Exceptions
{
    /// <summary>
    /// The server answered with an error document instead of the requested reply.
    /// </summary>
    public class LpUnexpectedResponseException : Exception
    {
        public ErrorResponse ErrorResponse { get; private set; }

        /// <summary>
        /// The request that failed, encrypted, kept for diagnosis (only set for sync).
        /// </summary>
        public string EncryptedRequest { get; private set; }

        public LpUnexpectedResponseException(ErrorResponse errorResponse, string encryptedRequest = null)
            : base("Error response from server: " + errorResponse.Type + " " + errorResponse.Message)
        {
            ErrorResponse = errorResponse;
            EncryptedRequest = encryptedRequest;
        }
    }
}
