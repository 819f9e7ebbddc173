/*
 * Returns a random int from 0 to Int32.MaxValue - 1 using one shared Random, with a lock because
 * Random is not thread-safe.
 */
using System;

namespace LpAndroid.Frontend.Helpers
{
    public class RandomMultiThread
    {
        public static int GetRandomInt()
        {
            lock (SyncLock)
            {
                return Getrandom.Next(Int32.MaxValue);
            }
        }
        static readonly Random Getrandom = new Random();
        static readonly object SyncLock = new object();
    }
}
