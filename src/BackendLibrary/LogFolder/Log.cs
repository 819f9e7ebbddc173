/*
 * Holds one log entry written by LpLogger: its level, its time in milliseconds since the Unix
 * epoch and its text. It also maps the level to the lowercase name used when the entry is sent.
 */
using System;
using Newtonsoft.Json;

namespace BackendLibrary.LogFolder
{
	/// <summary>
	/// One kept log entry, sent later to the log server by SendLogsTask.
	/// </summary>
	public class Log
	{
		[JsonProperty]
		public LogLevel LogLevel { get; private set; }

		[JsonProperty]
		public long Timestamp { get; private set; }

		[JsonProperty]
		public string Data { get; private set; }

		public string LevelString
		{
			// Any level other than these three, Debug included, reads as "debug".
			get
			{
				switch (LogLevel)
				{
					case LogLevel.Error:
						return "error";
					case LogLevel.Warn:
						return "warn";
					case LogLevel.Info:
						return "info";
					default:
						return "debug";
				}
			}
		}

		/// <summary>
		/// Lets JSON.NET fill the private setters through this constructor, matching parameters to
		/// properties by name.
		/// </summary>
		[JsonConstructor]
		public Log(LogLevel logLevel, long timestamp, string data)
		{
			LogLevel = logLevel;
			Timestamp = timestamp;
			Data = data;
		}
	}
}
