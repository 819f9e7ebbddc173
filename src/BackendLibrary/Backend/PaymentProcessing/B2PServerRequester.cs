/*
 * Posts a card purchase as a URL-encoded form to the payment gateway's Purchase endpoint and turns
 * the HTTP outcome into a string result. The two public entry points differ only in which card
 * fields they pass to the shared private DoRequest: a stored token, or the full card details with
 * a request for a token. The host is chosen from the persisted server URL. Redirects are not
 * followed, so a 302 can be read as the success signal.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.LogFolder;
using RestSharp;

namespace BackendLibrary.Backend.PaymentProcessing
{
    public class B2PServerRequester
    {
        /// <summary>
        /// The test host serves every server other than the release one, and the release server
        /// uses the production host.
        /// </summary>
        private const string HostDebug = "https://test.best2pay.net/";
        private const string HostRelease = "https://pay.best2pay.net/";

        /// <summary>
        /// Sentinel results that DoRequest returns in place of a response body; callers tell them
        /// apart from gateway content by comparing against these constants.
        /// </summary>
        public const string SuccessString = "SUCCESS";
        public const string ErrorStatusCode = "ERROR_STATUS_CODE";

        /// <summary>
        /// Pays with a card the gateway already knows, sending its token instead of PAN, name and
        /// expiry.
        /// </summary>
        public static async Task<string> DoRequestWith3DSCard(int sector, int orderId, decimal amount, decimal fee, int currency, string signature, string cvc, string token)
        {
            return await DoRequest(true, sector, orderId, amount, fee, currency, signature, cvc, token: token);
        }

        /// <summary>
        /// Pays with card details the user entered; month and year go into the form as plain
        /// integers, and get_token=1 is added.
        /// </summary>
        public static async Task<string> DoRequestWithUnknownCard(int sector, int orderId, decimal amount, decimal fee, int currency, string signature, string cvc, string pan, string name, int month, int year)
        {
            return await DoRequest(false, sector, orderId, amount, fee, currency, signature, cvc, pan, name, month, year);
        }

        /// <summary>
        /// Returns the response body on 200, SuccessString on a 302 whose Location contains the
        /// expected domain, and ErrorStatusCode on any other status; it returns null on a 302
        /// without that Location or when the call throws.
        /// </summary>
        private static async Task<string> DoRequest(bool knownCard, int sector, int orderId, decimal amount, decimal fee, int currency, string signature,
                                                    string cvc, string pan = "", string name = "", int month = 0, int year = 0, string token = "")
        {
            var method = Method.POST;
            // 90000 ms is 90 seconds, applied to both the client and the request.
            const int timeoutMs = 90000;

            var host = Server.GetServerByUrl(Engine.Instance.PersistenceFields.ServerUrl) == Server.RELEASE_SERVER ? HostRelease : HostDebug;
            var url = Server.OutsideUrl(host + "webapi/Purchase");

            var client = new RestClient
            {
                BaseUrl = new Uri(url),
                Timeout = timeoutMs,
            };
            client.ClearHandlers();
            // Redirects must not be followed, because success is detected from the 302 status and
            // its Location header, which would be lost if the client went on to the target page.
            client.FollowRedirects = false;

            var request = new RestRequest
            {
                Method = method
            };

            try
            {
                request.Parameters.Clear();
                request.Timeout = timeoutMs;

                request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
                request.AddHeader("Accept", "application/xml,application/xhtml+xml,text/html;q=0.9,text/plain;q=0.8,image/png,*/*;q=0.5");

                var body = "";
                // A stored card is identified by its token alone; pan, name, month and year are
                // sent only in the else branch, together with get_token=1.
                if (knownCard)
                {
                    // The signature and name are URL encoded. The amount and fee use the invariant
                    // culture's decimal format.
                    body = $"sector={sector}&id={orderId}&action=pay&amount={amount.ToString(CultureInfo.InvariantCulture)}&currency={currency}&cvc={cvc}&token={token}&signature={Uri.EscapeDataString(signature ?? "")}&fee={fee.ToString(CultureInfo.InvariantCulture)}";
                }
                else
                {
                    // For example, an amount of 1234.5 is written as 1234.5 even where the device
                    // culture uses a decimal comma, and a null name or signature becomes an empty
                    // value instead of failing.
                    body = $"sector={sector}&id={orderId}&get_token=1&action=pay&amount={amount.ToString(CultureInfo.InvariantCulture)}&currency={currency}&pan={pan}&name={Uri.EscapeDataString(name ?? "")}&cvc={cvc}&month={month}&year={year}&signature={Uri.EscapeDataString(signature ?? "")}&fee={fee.ToString(CultureInfo.InvariantCulture)}";
                }

                request.AddParameter("application/x-www-form-urlencoded", body, ParameterType.RequestBody);

                var response = await AbstractSimpleServerRequester.LpExecuteTaskAsyncMethod(client, request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return response.Content;
                }
                // A 302 counts as success only when its Location header contains the expected
                // domain; any other 302 falls through to the final return null.
                if (response.StatusCode == System.Net.HttpStatusCode.Redirect)
                {
                    var location = response.Headers.FirstOrDefault(parameter => parameter.Name == "Location");
                    if (location != null)
                    {
                        var locationVal = location.Value.ToString();
                        if (locationVal.Contains("syvetor.com"))
                        {
                            //we got successful response
                            return SuccessString;
                        }
                    }
                }
                else
                {
                    // Reached for every status other than 200 and 302.
                    return ErrorStatusCode;
                }
            }
            catch (Exception exc)
            {
                // Network or client failures are logged and reported as null, the same value an
                // unrecognised redirect gives.
                LpLogger.LOG_E("Cannot connect with b2p", exc);
                return null;
            }
            return null;
        }
    }
}
