/*
 * Exception carrying a caller-supplied message about missing internet access.
 */
using System;

namespace BackendLibrary.Backend.Exceptions
{
    public class LpNoInternetException : Exception
    {
        public LpNoInternetException(string message) : base(message)
        {
        }
    }
}
