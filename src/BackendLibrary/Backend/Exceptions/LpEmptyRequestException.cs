/*
 * Thrown when an outgoing request produced no text to send.
 */
using System;

namespace BackendLibrary.Backend.Exceptions
{
    public class LpEmptyRequestException : Exception
    {
        public LpEmptyRequestException() : base("The request could not be generated")
        {
        }
    }
}
