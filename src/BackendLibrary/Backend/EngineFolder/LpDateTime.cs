/*
 * Date and time helpers that the rest of the backend uses in place of DateTime directly. Now reads
 * the current time through the Java runtime and shifts it into the device's local zone,
 * ServerUtcNow adds the model's client-to-server difference to Now, and PartnerNow adds the
 * model's time zone offset to that. The extension methods count milliseconds or seconds from
 * 1970-01-01. Parse reads strings with German culture rules.
 */
using System;
using System.Globalization;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.EngineFolder
{
    public static class LpDateTime
    {
        public static DateTime Now
        {
            get
            {
                try
                {
                    long time = Java.Lang.JavaSystem.CurrentTimeMillis();
                    Java.Util.TimeZone timeZone = Java.Util.TimeZone.Default;
                    // Java returns milliseconds since the epoch in UTC; adding the default zone's
                    // offset at that instant, for example 3600000 ms for a zone one hour ahead,
                    // turns it into local wall time, which is then added to an epoch marked as
                    // UTC.
                    time += timeZone.GetOffset(time);
                    DateTime javaDateTime = DateTime.SpecifyKind(new DateTime(1970, 1, 1), DateTimeKind.Utc);
                    return javaDateTime.AddMilliseconds(time);
                }
                catch
                {
                    // If any Java call fails, the result is plain UTC rather than local time.
                    return DateTime.UtcNow;
                }
            }
        }

        public static DateTime UtcNow
        {
            get
            {
                return DateTime.UtcNow;
            }
        }

        public static DateTime ServerUtcNow
        {
            get
            {
                if (Engine.Instance != null && Engine.Instance.Model != null)
                {
                    // Without an engine or a loaded model there is no known difference to the
                    // server, so plain UTC is returned.
                    return Now.AddMilliseconds(Engine.Instance.Model.TimeDiffClientServer);
                }
                else
                {
                    return UtcNow;
                }
            }
        }

        public static DateTime PartnerNow
        {
            get
            {
                if (Engine.Instance != null && Engine.Instance.Model != null)
                {
                    // Builds on ServerUtcNow, so the model's server difference and its time zone
                    // offset are both applied.
                    return ServerUtcNow.AddMilliseconds(Engine.Instance.Model.GetTimeZoneOffsetMillis());
                }
                else
                {
                    return Now;
                }
            }
        }

        public static long DateTimeTotalMillis(this DateTime dt)
        {
            try
            {
                // The epoch here has Kind Unspecified and subtraction ignores Kind, so local and
                // UTC values with equal ticks give the same count.
                var ts = dt - new DateTime(1970, 1, 1);
                return (long)ts.TotalMilliseconds;
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("Bug with DateTime in DateTimeTotalMillis", e);
                // DefaultDateTime also yields zero, so callers cannot tell a failure from the
                // epoch itself.
                return 0;
            }
        }

        public static long DateTimeTotalSeconds(this DateTime dt)
        {
            try
            {
                var ts = dt - new DateTime(1970, 1, 1);
                return (long)ts.TotalSeconds;
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("Bug with DateTime in DateTimeTotalSeconds", e);
                return 0;
            }
        }

        public static DateTime DefaultDateTime
        {
            get
            {
                return new DateTime(1970, 1, 1, 0, 0, 0, 0);
            }
        }

        public static DateTime? Parse(string dateString)
        {
            // German culture reads numeric dates as day, month, year, separated by dots.
            CultureInfo germanCulture = new CultureInfo("de-DE");
            DateTimeStyles dateStyle = new DateTimeStyles();
            DateTime currentDate;
            if (DateTime.TryParse(dateString, germanCulture, dateStyle, out currentDate))
            {
                return currentDate;
            }
            else
            {
                // Null or unparseable input gives null instead of an exception.
                return null;
            }
        }
    }
}
