/*
 * A begin and an end time in server milliseconds, which IsActualNow tests against the
 * server-corrected clock.
 */
using System;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    /// <summary>
    /// The period a present or an offer is actual: server timestamps in milliseconds.
    /// </summary>
    [Serializable]
    [DataContract]
    public class PeriodInterval
    {
        [DataMember]
        public long BeginTimestamp { get; set; }

        [DataMember]
        public long EndTimestamp { get; set; }

        public PeriodInterval()
        {
        }

        public PeriodInterval(long begin, long end)
        {
            BeginTimestamp = begin;
            EndTimestamp = end;
        }

        public bool IsActualNow()
        {
            var now = LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow);
            // Both ends are inclusive, and an end of zero or less means there is no end. With
            // begin 1000 and end 0, any now from 1000 onward gives true.
            return now >= BeginTimestamp && (EndTimestamp <= 0 || now <= EndTimestamp);
        }
    }
}
