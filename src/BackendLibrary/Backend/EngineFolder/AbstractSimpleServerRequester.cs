/*
 * Sends HTTP requests through RestSharp and hands back a loosely typed object that callers sort
 * with type checks: a string, a byte array, an HttpStatusCode, an Exception, or null.
 * DoRequestAndGetResponce builds the client and request and may encrypt the POST body. It awaits
 * LpExecuteTaskAsyncMethod, which wraps RestSharp's callback API in a Task, then unzips the body
 * and may decrypt it. SendPostRequest and SendGetRequest wrap that call, reset Engine.NetworkState
 * on success and log bad status codes. The server names "LogServerRequester" and
 * "DOServerRequester" change the headers, the logging and how results are returned.
 */
using System;
using System.IO;
using System.Threading;
using System.Net;
using System.Text;

using Newtonsoft.Json;
using RestSharp;

using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Utils;
using BackendLibrary.LogFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using System.Threading.Tasks;

namespace BackendLibrary.Backend.EngineFolder {
	public abstract class AbstractSimpleServerRequester {
		
		/// <summary>
		/// Exceptions caught in this method are returned as values, not thrown. Results are the
		/// no-connection exception, an HttpStatusCode for any non-200 reply, the Crypto.Decrypt
		/// result or Content for POST, or the possibly decompressed raw bytes for GET.
		/// </summary>
		internal static async Task<object> DoRequestAndGetResponce(string uri, Method httpMethod, string request, 
			int timeoutMs, string serverName, bool needToEncryptRequest = true, bool needToDecryptResponse = true, bool requestFromBackground = false) {
			try {
				// Background requests skip the connectivity check and go straight to the network.
				if( !requestFromBackground ) { 
					// Проверка наличия какого-либо доступного в данный момент соединения для калок
					bool isCellularDataEnabled = LpBackend.Instance.PlatformConfiguration.IsCellularDataEnabled();
					bool isWiFiEnabled = LpBackend.Instance.PlatformConfiguration.IsWiFiEnabled();
					if( !isCellularDataEnabled && !isWiFiEnabled ) {
						// Returned rather than thrown, so callers reach it through their "is
						// Exception" branch.
						return new LpNetworkTurnedOffException("Cant do request because of no connection, server: "+serverName);
					}
				}
				var client = new RestClient {
					BaseUrl = new Uri(uri),
					Timeout = timeoutMs
				};
				// The body is read directly from RawBytes or Content below, so no response
				// handlers are needed.
				client.ClearHandlers(); // Delete default handlers
				client.FollowRedirects = true;

				var request4server = new RestRequest {
					Method = httpMethod
				};
				// Asks for gzip, but the body is still checked and decompressed by hand with
				// Gzip.IsGzipped further down.
				request4server.AddHeader("Accept-Encoding", "gzip");
				request4server.Timeout = timeoutMs;

				// Only POST gets a body. GET data travels in the URL, which SendGetRequest builds
				// by appending the request to the server URL.
				if (httpMethod == Method.POST) {
					if (needToEncryptRequest) {
						string encryptedStr = Crypto.Encrypt(request);
						request4server.AddParameter("application/octet-stream", encryptedStr, ParameterType.RequestBody);
                        // Encrypted bodies are labelled "gzip". DOServerRequester additionally
                        // gets an AuthToken header taken from the model's PublicId.
                        request4server.AddHeader("Content-Type", "gzip");
						if (serverName == "DOServerRequester")
                        {
                            request4server.AddHeader("AuthToken", Engine.Instance.Model.PublicId.ToString());
                        }
                    } else {
						// Plain bodies are sent as JSON for DOServerRequester and as XML for every
						// other server name.
						if (serverName == "DOServerRequester") {
							request4server.AddParameter("application/json", request, ParameterType.RequestBody);
							request4server.AddHeader("Content-Type", "application/json");
						} else {
							request4server.AddParameter("application/xml", request, ParameterType.RequestBody);
							request4server.AddHeader("Content-Type", "application/xml");
						}
					}
				}
				try
				{
					// If the callback set ErrorException, awaiting rethrows it here and the outer
					// catch turns it into the return value.
					IRestResponse response = await LpExecuteTaskAsyncMethod(client, request4server);
					if (response.ErrorException != null)
					{
						return response.ErrorException;
					} else {
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            return response.StatusCode;
                        }
                        else
                        {
                            var bytes = response.RawBytes;
                            if (Gzip.IsGzipped(bytes))
                            {
                                bytes = Gzip.Decompress(bytes);
                            }
                            if (httpMethod == Method.POST)
                            {
                                // The content is lowercased before the check, so "<HTML" also
                                // matches. The thrown captive-portal exception is caught below and
                                // returned without a log entry.
                                if (IsHtmlDocumentForPOST(response.Content.ToLower())
                                  && LpBackend.Instance.PlatformConfiguration.IsConnectedViaWiFi())
                                {
                                    // WiFi net without internet access
                                    throw new LpWiFiCaptivePortalException("Html response for POST and connected via WiFi");
                                }
                                else
                                {
                                    if (needToDecryptResponse)
                                    {
                                        return Crypto.Decrypt(bytes);
                                    }
                                    else
                                    {
                                        return response.Content;
                                    }
                                }
                            }
                            else
                            {
                                // GET results are never decrypted, even when needToDecryptResponse
                                // is true.
                                return bytes;
                            }
                        }
					}
				}
				catch (AggregateException e)
				{
					// Unwraps the inner exception so that the message matching in the outer catch
					// sees the real network error text.
					throw e.InnerException;
				}
        	} catch (Exception e)
			{
				// Known connection failures are recognised by substrings of the exception message,
				// so a change in the wording of a message moves the error into the "unknown"
				// branch.
				if ( e.Message.Contains("Error getting response stream")
					|| e.Message.Contains("Error: ConnectFailure (Connection refused)")
					|| e.Message.Contains("Corrupted data ReadInternal")
					|| e.Message.Contains("Error writing request")
					|| e.Message.Contains("The request timed-out.")
			        || e.Message.Contains("Error: ConnectFailure (Access denied)")
			        || e.Message.Contains("Error: ConnectFailure (Network is unreachable)")
			        || e.Message.Contains("Error: SendFailure (Error writing headers)")
			        || e.Message.Contains("Error: SendFailure (Cannot access a disposed object.")
			        || e.Message.Contains("The operation has timed out.")
                    || e.Message.Contains("Cannot access a disposed object.")
					|| e.Message.Contains("Error: NameResolutionFailure")
					|| e.Message.Contains("Error: ReceiveFailure")
					|| e.Message.Contains("Error: ConnectFailure")) {
					// Failures of the log server itself are never logged here, and GET connection
					// failures are not logged either.
					if (serverName != "LogServerRequester" && httpMethod == Method.POST) {
						LpLogger.LOG_W("Connection error from server: "+serverName+", error: "+e.Message);
					}
					return e;
				}
				if (!(e is LpWiFiCaptivePortalException) && serverName != "LogServerRequester") {
					LpLogger.LOG_W("Unknown network error from server: " + serverName, e);
				}
				// Other exceptions:
				return e;
			}
		}
		/// <summary>
		/// Each recognised result type returns at once, so the loop repeats only when the response
		/// matches none of the branches, for example null. With repeatCount 0 the method returns
		/// null without sending anything. For LogServerRequester it reports OK whatever the
		/// outcome.
		/// </summary>
		internal static async Task<object> SendPostRequest(string serverUrl, string requestType, string request,
			string serverName, int timeout=50000, int repeatCount=1, bool useEncryption=true, bool requestFromBackground = false) {
			int _try = 0;
			while (_try < repeatCount) {
				var response = await DoRequestAndGetResponce(serverUrl, Method.POST, request, timeout, serverName, useEncryption, useEncryption, requestFromBackground);

				if( serverName == "LogServerRequester" ) {
					return HttpStatusCode.OK;
				} else if (response is String) {
					// убираем последствия того, что после первого запроса на появление интернета экран превращается в окно для связи с точкой
					Engine.NetworkState = NetworkState.NormalConnection;
					return response as String;
				} else if (response is Exception) {
					return response as Exception;
				} else if (response is HttpStatusCode) {
					LpLogger.LOG_W("Error HttpStatusCode from server: "+serverName+" on request with type: "+requestType+". Code: "+response);
					return (HttpStatusCode) response;
				}

				_try++;
			}
			return null;
		}
		/// <summary>
		/// Unlike the POST path, exceptions are rethrown to the caller here, not returned.
		/// </summary>
		public static async Task<object> SendGetRequest(string serverUrl, string requestType, string request, string serverName, int timeoutMs = 30000) {
			var response = await DoRequestAndGetResponce(serverUrl + request, Method.GET, null, timeoutMs, serverName);
			if (response is byte[]) {
				// убираем последствия того, что после первого запроса на появление интернета экран превращается в окно для связи с точкой
				Engine.NetworkState = NetworkState.NormalConnection;
				return response as byte[];
			} else if (response is Exception) {
				// exception must be thrown, because DOServerRequester GetOutletsOnCoordinates need exception 
				throw response as Exception;
			} else if (response is HttpStatusCode) {
				LpLogger.LOG_W("Error HttpStatusCode from server: "+serverName+" on request with type: "+requestType+". Code: "+response);
				return (HttpStatusCode) response;
			}

			return null;
		}

		public static async Task<object> SendGetForOtherSite(string url, string serverName, int timeoutMs = 30000) {
			// The empty request string makes the full URL be used unchanged.
			return await SendGetRequest(url, "ping-other-site", "", serverName, timeoutMs);
		}

        /// <summary>
        /// Copies through a 4096-byte buffer until Read returns 0. An empty stream gives an empty
        /// array.
        /// </summary>
        public static byte[] ReadAllBytes(BinaryReader reader) {
            using (var ms = new MemoryStream()) {
                byte[] buffer = new byte[4096];
                int n;
                while ((n = reader.Read(buffer, 0, buffer.Length)) > 0)
                    ms.Write(buffer, 0, n);
                return ms.ToArray();
            }
        }

		public static bool IsHtmlDocumentForPOST(string response) {
			// A body starting with "<response" counts as a normal reply even if it contains
			// "<html" later on.
			return !response.StartsWith("<response") && response.Contains("<html");
		}

		/// <summary>
		/// The match is case-sensitive and finds "&lt;html" anywhere in the string.
		/// </summary>
		public static bool IsHtmlDocumentForSmartPing(string response) {
			return response.Contains("<html");
		}

		public static bool ImageBytesCorrect(byte[] bytes) {
			if (bytes == null 
				|| bytes.Length < 2) {
				return false;
			}
			if (bytes[0] == 0x89 && bytes[1] == 0x50) {
				//PNG: 137 80 (0x89 0x50)
				return true;
			}
			if (bytes[0] == 0xFF && bytes[1] == 0xD8) {
				//JPG: 255 216 (0xFF 0xD8)
				return true;
			}

			// The two byte values are joined as decimal numbers with no separator, so 0x47 0x49
			// gives "(bytes: 7173)".
			String bytesStr = "(bytes: " + bytes[0] + bytes[1] + ")";
			LpLogger.LOG_W("Following bytes are not from image (png or jpg): " + bytesStr);
			return false;
		}

		/// <summary>
		/// Wraps RestSharp's callback-based ExecuteAsync in a Task that completes when the callback
		/// runs.
		/// </summary>
		public static Task<IRestResponse> LpExecuteTaskAsyncMethod(RestClient client, RestRequest request)
		{
			if (client == null)
			{
				throw new NullReferenceException();
			}
			TaskCompletionSource<IRestResponse> taskCompletion = new TaskCompletionSource<IRestResponse>();
			Action<IRestResponse> directCallback = response =>
			{
				try
				{
					if (response.ErrorException != null)
					{
						// The Try variants ignore any later attempt to complete a task that is
						// already completed.
						taskCompletion.TrySetException(response.ErrorException);
					}
					else
					{
						taskCompletion.TrySetResult(response);
					}
				}
				catch (Exception e)
				{
					// Some strange issue happend, need to avoid crush
					LpLogger.LOG_W("Some strange exception in ExecuteTaskAsync of WebClient", e);
				}
			};

			// ExecuteAsync returns immediately. The returned task is completed later from the
			// callback.
			client.ExecuteAsync(request, directCallback);
			return taskCompletion.Task;
		}
	}
}
