/*
 * Collects log entries in a bounded in-memory list, echoes each one to the debug output, and keeps
 * the list on disk through LogsCache. Writers append under LogsLock, and GetLogs hands out a copy.
 * After sending, DeleteLogs removes exactly the entries that were sent, so entries written in the
 * meantime survive. SaveLogs and LoadLogs move the list to and from disk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BackendLibrary.LogFolder
{
	public static class LpLogger
	{
		private const string LogsFileName = "logs";
		private const int MaxKeptLogs = 1000;

		private static readonly object LogsLock = new object();
		private static List<Log> _logs = new List<Log>();
		private static bool _crashAnalyticsInitialized;

		/// <summary>
		/// Logs of this level and above are kept for the log server; the server sets it in sync.
		/// </summary>
		public static int MinLevelToServer { get; set; } = (int)LogLevel.Warn;

		public static long LastSendingLogsTimestamp { get; set; }

		public static void LOG_E(string message, Exception e = null, string extra = null)
		{
			Write(LogLevel.Error, message, e, extra);
		}

		public static void LOG_W(string message, Exception e = null, string extra = null)
		{
			Write(LogLevel.Warn, message, e, extra);
		}

		public static void LOG_I(string message, Exception e = null, string extra = null)
		{
			Write(LogLevel.Info, message, e, extra);
		}

		public static void LOG_D(string message, Exception e = null, string extra = null)
		{
			Write(LogLevel.Debug, message, e, extra);
		}

		public static List<Log> GetLogs()
		{
			lock (LogsLock)
			{
				return new List<Log>(_logs);
			}
		}

		/// <summary>
		/// Removal is by reference, since Log doesn't override equality, so only the very objects
		/// returned by GetLogs are removed.
		/// </summary>
		public static void DeleteLogs(Log[] logs)
		{
			lock (LogsLock)
			{
				foreach (var log in logs)
				{
					_logs.Remove(log);
				}
			}
		}

		public static void DeleteAllLogs()
		{
			lock (LogsLock)
			{
				_logs.Clear();
			}
			CacheFolder.LogsCache.Delete(LogsFileName);
		}

		public static void SaveLogs()
		{
			List<Log> logs;
			lock (LogsLock)
			{
				logs = new List<Log>(_logs);
			}
			// The copy is written after the lock is released, so logging isn't held up by file
			// access.
			CacheFolder.LogsCache.Save(LogsFileName, logs);
		}

		public static void LoadLogs()
		{
			var saved = CacheFolder.LogsCache.Load(LogsFileName);
			if (saved == null)
			{
				return;
			}
			lock (LogsLock)
			{
				// Saved entries go first because they are older. With 900 saved and 200 in memory,
				// 1100 are joined and the 100 oldest saved ones are trimmed.
				_logs = saved.Concat(_logs).ToList();
				TrimLogs();
			}
		}

		/// <summary>
		/// Reports exceptions nobody observed, so crashes of background work reach the kept logs.
		/// </summary>
		public static void InitCrashAnalytics()
		{
			if (_crashAnalyticsInitialized)
			{
				return;
			}
			// The flag keeps a second call from attaching the handler twice.
			_crashAnalyticsInitialized = true;
			TaskScheduler.UnobservedTaskException += (sender, args) =>
			{
				LOG_E("Unobserved task exception", args.Exception);
				// Marking the exception as observed stops the runtime from treating it as
				// unhandled.
				args.SetObserved();
			};
		}

		private static void Write(LogLevel level, string message, Exception e, string extra)
		{
			string data = message ?? "";
			if (!string.IsNullOrEmpty(extra))
			{
				data += " | " + extra;
			}
			if (e != null)
			{
				data += Environment.NewLine + e;
			}
			System.Diagnostics.Debug.WriteLine("[" + level + "] " + data);

			// Milliseconds since the Unix epoch in UTC, the unit Log.Timestamp is kept in.
			long timestamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
			lock (LogsLock)
			{
				_logs.Add(new Log(level, timestamp, data));
				TrimLogs();
			}
		}

		private static void TrimLogs()
		{
			if (_logs.Count > MaxKeptLogs)
			{
				// Drops the oldest entries from the front: a list of 1003 loses its first 3.
				_logs.RemoveRange(0, _logs.Count - MaxKeptLogs);
			}
		}
	}
}
