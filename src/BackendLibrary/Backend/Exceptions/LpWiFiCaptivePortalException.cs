/*
 * Exception carrying a caller-supplied message about a Wi-Fi captive portal.
 */
using System;

namespace BackendLibrary.Backend.Exceptions
{
    public class LpWiFiCaptivePortalException : Exception
    {
        public LpWiFiCaptivePortalException(string message) : base(message)
        {
        }
    }
}
