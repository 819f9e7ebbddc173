/*
 * Exception carrying a caller-supplied message about service unavailability.
 */
using System;

namespace BackendLibrary.Backend.Exceptions
{
    public class LpServiceUnavaliableException : Exception
    {
        public LpServiceUnavaliableException(string message) : base(message)
        {
        }
    }
}
