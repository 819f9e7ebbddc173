/*
 * Exception carrying a caller-supplied message about the network being turned off.
 */
using System;

namespace BackendLibrary.Backend.Exceptions
{
    public class LpNetworkTurnedOffException : Exception
    {
        public LpNetworkTurnedOffException(string message) : base(message)
        {
        }
    }
}
