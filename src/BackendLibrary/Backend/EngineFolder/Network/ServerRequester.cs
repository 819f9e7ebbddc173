/*
 * Sends POST and GET requests through the base requester and turns its loosely typed result into a
 * return value or a backend exception. The base call yields a string or byte array on success, an
 * Exception, or an HttpStatusCode, and each branch below handles one of these. For POST, the body
 * is checked for captive portal pages and error replies and is then escaped for XML. Every POST
 * failure throws. For GET, most network failures return null and only timeouts and status codes
 * throw.
 */
using System;
using System.Text.RegularExpressions;
using System.Net;
using System.Threading.Tasks;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.LogFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Utils;
using System.Net.Security;
using BackendLibrary.Backend.EngineFolder;
using RestSharp;
using BackendLibrary.Backend.Network.Responses;

namespace BackendLibrary.Backend.EngineFolder.Network
{
    public class ServerRequester : AbstractSimpleServerRequester
    {
        private static string MakeValidXmlString(string txt)
        {
            // Escapes each ampersand that does not already begin an entity reference. For example
            // "a & b" becomes "a &amp; b", while "&lt;" and "&#38;" stay unchanged. This keeps the
            // reply parseable as XML.
            return Regex.Replace(txt, @"&(?!(?:amp|lt|gt|quot|apos|#[0-9]+|#x[0-9a-fA-F]+);)", @"&amp;", RegexOptions.Compiled);
        }

        public static async Task<string> SendPostRequest(string request, string type, int repeatCount = 1, string uri = null, bool requestFromBackground = false, bool useEncryption = true)
        {
            if (String.IsNullOrWhiteSpace(uri))
                uri = Server.GetServerByUrl(Engine.Instance.PersistenceFields.ServerUrl).UrlPost;
            
            var result = await SendPostRequest(uri + "/" + type, type, request, "ServerRequester", 50000, 1, useEncryption, requestFromBackground);

            if (result is String)
            {
                // An HTML page received over WiFi is treated as a captive portal rather than a
                // server reply. The body is lower-cased only for this check.
                if (IsHtmlDocumentForPOST((result as String).ToLower()) && LpBackend.Instance.PlatformConfiguration.IsConnectedViaWiFi())
                {
                    throw new LpWiFiCaptivePortalException("Html response for POST and connected via WiFi: " + type);
                }

                // A reply that never mentions its own request type but does contain "error" is
                // read as an error response. For sync, the request is also attached in encrypted
                // form.
                if (!(result as String).Contains(type) && (result as String).Contains("error"))
                {
                    if (type == "sync")
                    {
                        throw new LpUnexpectedResponseException(new ErrorResponse(result as String), Crypto.LpEncryptString(request));
                    }
                    else
                    {
                        throw new LpUnexpectedResponseException(new ErrorResponse(result as String));
                    }
                }

                return MakeValidXmlString(result as String);
            }
            else if (result is Exception)
            {
                var ex = result as Exception;
                if (ex is System.Net.WebException)
                {
                    var webEx = ex as System.Net.WebException;
                    // WebExceptions are told apart by their text. Connection resets, stream read
                    // failures and unknown cases become LpNoResponseException, and only a timeout
                    // becomes LpServiceUnavaliableException.
                    if (webEx.ToString().Contains("System.Net.Sockets.SocketException") && webEx.ToString().Contains("Connection reset by peer"))
                    {
                        LpLogger.LOG_W("Strange cafe wi-fi was found for: " + type + ", status: " + webEx.Status, webEx);
                        throw new LpNoResponseException();
                    }
                    else if (webEx.ToString().Contains("Error getting response stream (ReadDone2)"))
                    {
                        throw new LpNoResponseException();
                    }
                    else if (webEx.ToString().Contains("The request timed-out"))
                    {
                        throw new LpServiceUnavaliableException("TImeout: our server (" + LpBackend.Instance.ServerUrl +") doesn't responds in time");
                    }
                    else
                    {
                        throw new LpNoResponseException();
                    }
                }
                else if (ex is LpNetworkTurnedOffException)
                {
                    // These two pass through so callers can tell a disabled network or a captive
                    // portal from an unresponsive server.
                    throw ex;
                }
                else if (ex is LpWiFiCaptivePortalException)
                {
                    throw ex;
                }
            }
            else if (result is HttpStatusCode)
            {
                throw new LpErrorResponseStatusException((HttpStatusCode)result);
            }

            // Reached by any other exception type or result kind, so every non-string outcome ends
            // in an exception.
            throw new LpNoResponseException();
        }

        /// <summary>
        /// Static and shared by all callers; only the GET status-code path writes it, so it keeps
        /// the last error status seen there.
        /// </summary>
        public static int CurrentStatusCode { get; set; }

        public static async Task<byte[]> SendGetRequest(string request, string requestType, string serverUrl, int timeoutMs = 30000)
        {
            var result = await SendGetRequest(serverUrl, requestType, request, "ServerRequester", timeoutMs);

            if (result is byte[])
            {
                return result as byte[];
            }
            else if (result is Exception)
            {
                var ex = result as Exception;

                if (ex is System.Net.WebException)
                {
                    var webEx = ex as System.Net.WebException;
                    if (webEx.ToString().Contains("System.Net.Sockets.SocketException") && webEx.ToString().Contains("Connection reset by peer"))
                    {
                        LpLogger.LOG_W("Strange cafe wi-fi was found for: " + requestType + ", status: " + webEx.Status, webEx);
                        // Unlike the POST path, these GET failures return null instead of
                        // throwing, so callers must handle a missing body.
                        return null;
                    }
                    else if (webEx.ToString().Contains("Error getting response stream (ReadDone2)"))
                    {
                        return null;
                    }
                    else if (webEx.Message.Contains("The request timed-out") || webEx.Message.Contains("Connection timed out"))
                    {
                        throw new LpErrorResponseStatusException(HttpStatusCode.GatewayTimeout);
                    }
                    else
                    {
                        LpLogger.LOG_W("WebException was caught for: " + requestType + ", status: " + webEx.Status, webEx);
                        return null;
                    }
                }
            }
            else if (result is HttpStatusCode)
            {
                CurrentStatusCode = (int)((HttpStatusCode)result);
                throw new LpErrorResponseStatusException((HttpStatusCode)result);
            }

            // Non-web exceptions and any unrecognized result also give null.
            return null;
        }
    }
}
