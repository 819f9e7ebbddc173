/*
 * Thrown when the server's answer is missing or cannot be used.
 */
using System;

namespace BackendLibrary.Backend.Exceptions
{
    public class LpNoResponseException : Exception
    {
        public LpNoResponseException() : base("The server gave no usable response")
        {
        }
    }
}
