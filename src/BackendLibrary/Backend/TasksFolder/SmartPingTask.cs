/*
 * Checks connectivity and sets Engine.NetworkState from the result, throwing a specific exception
 * for each failure kind. It pings the app's own server up to three times, one second apart. Either
 * "true" or "false" as the reply counts as reachable. If all attempts fail, it fetches Apple's
 * test page to tell a server outage from a captive portal or no internet. A missing Apple reply,
 * or a strange reply while off WiFi, falls through to the radio check. That check separates
 * "networks turned off" from "no internet". Every path that does not reach the server ends in an
 * exception.
 */
using System;
using System.Text;
using System.Threading;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.LogFolder;
using BackendLibrary.Backend.ModelFolder;
using RestSharp;
using RestClient = RestSharp.RestClient;

namespace BackendLibrary.Backend.TasksFolder
{
	public class SmartPingTask : Task
	{
		// ================================================================================================
		// ====================================================================================== Fields
		// ================================================================================================

		private const int RetryMaxTimes = 3;
		/// <summary>
		/// The delay also runs after the third failed attempt, before the Apple fallback, so a full
		/// failure waits about 3 seconds plus the request timeouts.
		/// </summary>
		private const int RetryDelay = 1000; // ms.


		// ================================================================================================
		// ====================================================================================== Init
		// ================================================================================================

		public SmartPingTask(bool isNecessaryTask = false) : base("SmartPingTask", isNecessaryTask) {
		}


		// ================================================================================================
		// ====================================================================================== Methods
		// ================================================================================================

		public override void ExecuteTask()
		{
            for (int i = 0; i < RetryMaxTimes; i++) {
				string pingResult = PingOurServer();
				// Any other reply, including null from PingOurServer, counts as a failed attempt.
				if(pingResult == "true" || pingResult == "false") {
					Engine.NetworkState = NetworkState.NormalConnection;

				    // A successful ping clears any saved force-update info.
				    Engine.Instance.Model.SavedForceUpdateInfo = null;

					return;
				}

				// The attempt number is zero-based, so the logs show attempts 0, 1 and 2.
				LpLogger.LOG_I($"Smart-Ping failed: attempt {i}");
				Thread.Sleep(RetryDelay);
			}

			string appleResponse = PingAppleCheckConnectionPage();
			LpLogger.LOG_W("Smart-Ping: apple response: '" + appleResponse + "'");
			// A null reply means the Apple fetch failed; this skips both branches and goes to the
			// radio check below.
			if (appleResponse != null) {
				// Matching is case-insensitive because the reply is lower-cased first.
				if (appleResponse.ToLowerInvariant().Contains("<body>success</body>")) {
					// The internet connection is good; our server is down
					Engine.NetworkState = NetworkState.NormalConnection;
					throw new LpServiceUnavaliableException("Our server (" + LpBackend.Instance.ServerUrl + ") doesn't ping, but Apple pings"); // Avoid whistlebox.
				} else {
					// The internet connection is bad (our server is down)
					if (LpBackend.Instance.PlatformConfiguration.IsConnectedViaWiFi())
					{
						Engine.NetworkState = NetworkState.NoInternetConnection;
						throw new LpWiFiCaptivePortalException($"Captive portal detected (strange response to Apple ping + connected via WiFi)"); // Avoid whistlebox.
					}
				}
			}

			// The state is set before the branch, so both exceptions leave the network state as
			// NoInternetConnection.
			Engine.NetworkState = NetworkState.NoInternetConnection;
			if (!AnyNetworkEnabled()) {
				Engine.NetworkState = NetworkState.NoInternetConnection;
				throw new LpNetworkTurnedOffException($"Mobile and WiFi internet connections turned off"); // Avoid whistlebox.
			} else {
				Engine.NetworkState = NetworkState.NoInternetConnection;
				throw new LpNoInternetException($"Smart-ping result: no internet"); // Avoid whistlebox.
			}
		}

		private string PingOurServer()
		{
			try {
				// Build request.
				var smartPingRequest = new SmartPingRequest();

				// Send request.
				string postData = smartPingRequest.GenerateRequestAndCatchExceptions();
				if(string.IsNullOrWhiteSpace(postData))
				{
					throw new LpEmptyRequestException(); // Exception message will be processed on main thread.
				}

				// The GET URL is derived from the persisted server URL by looking the server up
				// with Server.GetServerByUrl.
				var serverUrl = Server.GetServerByUrl(Engine.Instance.PersistenceFields.ServerUrl).UrlGet;
				// Send request.
                var timeout = 10 * 1000;
			    // This waits synchronously with a 10-second timeout; the task's ToString() is
			    // passed as the second argument.
			    byte[] body = ServerRequester.SendGetRequest(postData, ToString(), serverUrl, timeoutMs: timeout).Result;
				if (body != null) {
					// Any non-null body stores this URL back as the persisted server URL, before
					// its content is checked.
					Engine.Instance.PersistenceFields.ServerUrl = serverUrl;
					return Encoding.UTF8.GetString(body, 0, body.Length);
				}
			} catch (Exception e) {
				LpLogger.LOG_W("Smart-ping network error: " + e.Message);
			}

			// Null covers an empty request, a null body and any exception.
			return null;
		}

		private string PingAppleCheckConnectionPage() {
			try {
			    byte[] body = (byte[])AbstractSimpleServerRequester.SendGetForOtherSite(Server.OutsideUrl("http://www.apple.com/library/test/success.html"), "SmartPingTask").Result;
				
				LpLogger.LOG_W("Smart-Ping: apple response bytes: " + body);
				
				// A null body returns before the per-byte logging below.
				if (body == null) return null;
				
				LpLogger.LOG_W("Smart-Ping: apple response first bytes: " + body[0] + ", " + body[1] + ", " + body[2]);
				LpLogger.LOG_W("Smart-Ping: apple response bytes: " + body.Length);

				return Encoding.UTF8.GetString(body, 0, body.Length);
			} catch (Exception e) {
				LpLogger.LOG_W("Exception while ping Apple: " + e.Message);
				return null;
			}
		}
		
		/// <summary>
		/// True when either cellular data or WiFi is enabled, regardless of whether either is
		/// connected.
		/// </summary>
		private bool AnyNetworkEnabled() {
			return LpBackend.Instance.PlatformConfiguration.IsCellularDataEnabled() || LpBackend.Instance.PlatformConfiguration.IsWiFiEnabled();
		}
	}
}
