using System;
using BackendLibrary.CacheFolder;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.EngineFolder
{
    public static class LpUnhandledExceptionHandler
    {
        /// <summary>
        /// Records a crash in the kept logs (sent to the log server later) and saves what can be
        /// saved.
        /// </summary>
        public static void StartLpUnhandledExceptionHandler(object sender, string args, string exception)
        {
            try
            {
                LpLogger.LOG_E("Unhandled exception" + (sender != null ? " from " + sender : "") + ": " + args, null, exception);
                LpLogger.SaveLogs();
                ModelCache.SaveModel();
            }
            catch (Exception)
            {
                // Reporting a crash must not throw again.
            }
        }
    }
}
