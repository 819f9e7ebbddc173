/*
 * Decides whether stored logs should be uploaded, uploads them in batches and then caps the local
 * store. The task does nothing while the engine reports no internet connection. If any error log
 * exists, only the context around errors is sent; otherwise logs at or above
 * LpLogger.MinLevelToServer are sent. Sending happens when three hours have passed since the last
 * send, when a full batch is ready, when an error exists, or when the caller forces it. At the end
 * the store is trimmed to 1,000 entries whether or not anything was sent.
 */
using System.Collections.Generic;
using System.Linq;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.LogFolder;
using BackendLibrary.Backend;

namespace BackendLibrary.Backend.TasksFolder
{
	public class SendLogsTask : Task
	{
		// ================================================================================================
		// ====================================================================================== Fields
		// ================================================================================================

		private readonly bool _isNecessarySend;


		// ================================================================================================
		// ====================================================================================== Init
		// ================================================================================================

		public SendLogsTask(bool isNecessarySend, bool isNecessaryTask = false) : base("SendLogsTask", isNecessaryTask) {
			// When true, this forces an upload even if no other send condition holds.
			_isNecessarySend = isNecessarySend;
		}


		// ================================================================================================
		// ====================================================================================== Methods
		// ================================================================================================

		public override void ExecuteTask() {
			if (Engine.NetworkState == NetworkState.NoInternetConnection)
				return;

			int priorityLogLimit = 50;
			int sendChunkSize = 250;

			long lastSendingDiff = LpDateTime.DateTimeTotalMillis(LpDateTime.Now) - LpLogger.LastSendingLogsTimestamp;
            // 10,800,000 ms is 3 hours since the last batch was attempted.
            var isBigInterval = lastSendingDiff >= 10800000L;
			List<Log> logs = LpLogger.GetLogs();

			bool containsError = logs.Any(log => log.LogLevel == LogLevel.Error);
			if(containsError) {
				var errorLogs = new List<Log>();
				int priorityCount = 0;
				// The loop walks from the last log back to the first. Each error resets the
				// counter to 51, so the error and up to 50 logs before it are kept, newest first.
				// Example: with 200 logs and one error at index 120, indices 120 down to 70 are
				// kept (51 logs), and the logs after index 120 are not sent.
				for (int i = logs.Count - 1; i >= 0; --i) {
					if (logs[i].LogLevel == LogLevel.Error)
						priorityCount = priorityLogLimit + 1;

					if (priorityCount > 0) {
						errorLogs.Add(logs[i]);
						priorityCount--;
					}
				}
				logs = errorLogs;
			} else {
				// Without errors, the level filter applies; the error branch above does not apply
				// it.
				logs = logs.Where(log => (int)log.LogLevel >= LpLogger.MinLevelToServer).ToList();
			}

			if (isBigInterval || logs.Count >= sendChunkSize || containsError || _isNecessarySend)
			{
				// Falls back to a literal id when the engine or its model is not available.
				string clientId = Engine.Instance != null && Engine.Instance.Model != null
					? Engine.Instance.Model.ClientId
					: "YOUR_CLIENT_ID";

				while (logs.Count > 0)
				{
					// Batches hold up to 250 logs. Example: 600 logs go out as 250, 250 and 100.
					Log[] logsBatch = logs.Take(sendChunkSize).ToArray();
					var addLogRequest = new LogRequest(logsBatch, clientId: clientId);
					string postData = addLogRequest.GenerateRequestAndCatchExceptions();

					if (!string.IsNullOrWhiteSpace(postData))
					{
						string result = TorriDor.LogServerRequester.SendPostRequest(postData).Result; // This will block logic thread, but server timeout is short.
                        // Logs are deleted from storage only when the requester did not return
                        // "ERROR"; failed batches stay stored for a later run.
                        if (result != "ERROR")
						{
							LpLogger.DeleteLogs(logsBatch);
						}
					}
                    
					// The timestamp is updated after every batch attempt, including failed ones,
					// which restarts the three-hour interval.
					LpLogger.LastSendingLogsTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
					// Dropping the batch from the local list is what ends the loop, whatever the
					// send result.
					logs.RemoveRange(0, logsBatch.Length);
				}
			}

			// Clean not sent logs to avoid overflow.
			logs = LpLogger.GetLogs();
			int maxLogsQueueSize = 1000;
			if(logs.Count > maxLogsQueueSize)
			{
				// Deletes the first Count − 1000 entries returned by GetLogs. Example: 1,300
				// stored logs lead to 300 deleted and 1,000 kept.
				LpLogger.DeleteLogs(logs.Take(logs.Count - maxLogsQueueSize).ToArray());
			}
		}
	}
}
