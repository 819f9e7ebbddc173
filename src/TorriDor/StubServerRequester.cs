/*
 * Sends payments to the backend's stub-payment-provider endpoint, either with a stored card token
 * (DoRequestWith3DSCard) or with raw card fields (DoRequestWithUnknownCard). Both public methods
 * forward to DoRequest, which packs the whole payment into an escaped query string on a POST. It
 * maps the reply to SuccessString or ErrorStatusCode, or to null on an exception.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.LogFolder;
using Newtonsoft.Json;
using RestSharp;

namespace TorriDor
{
    public class StubServerRequester
    {
        public const string SuccessString = "SUCCESS";
        public const string ErrorStatusCode = "ERROR_STATUS_CODE";

        public static async Task<string> DoRequestWith3DSCard(
            SyveTorPaymentIntentResponce responce, decimal amount, decimal fee, string cvc, string token)
        {
            return await DoRequest(responce.Capture, "", true, responce.SectorId, responce.OrderId, amount, fee,
                responce.CurrencyId, responce.Signature, cvc, "", "", 0, 0, token);
        }

        public static async Task<string> DoRequestWithUnknownCard(SyveTorPaymentIntentResponce responce, decimal amount,
            decimal fee, string cvc, string pan, string name, int month, int year)
        {
            return await DoRequest(responce.Capture, "", false, responce.SectorId, responce.OrderId, amount, fee,
                responce.CurrencyId, responce.Signature, cvc, pan, name, month, year);
        }

        /// <summary>
        /// Null becomes an empty value, and reserved characters are percent-encoded, e.g. "A
        /// B&amp;C" becomes "A%20B%26C", so a value cannot split the query string.
        /// </summary>
        private static string Escape(string value)
        {
            return Uri.EscapeDataString(value ?? "");
        }

        private static async Task<string> DoRequest(bool capture, string url, bool knownCard, int sector, int orderId,
            decimal amount,
            decimal fee, int currency, string signature, string cvc, string pan = "", string name = "",
            int month = 0, int year = 0, string token = "", int timeoutMs = 90000)
        {
            var root = Server.GetRoot(Engine.Instance.PersistenceFields.ServerUrl);
            var urlString = root + (root.EndsWith("/")
                                ? ""
                                : "/") +
                            "PaymentProcessing/stub-payment-provider";
            Method method = Method.POST;

            RestRequest restRequest = new RestRequest
            {
                Method = method,
            };

            try
            {
                restRequest.Parameters.Clear();
                restRequest.Timeout = timeoutMs;

                string requestData = "";

                if (knownCard)
                {
                    // For a known card, the token replaces the card fields. InvariantCulture keeps
                    // decimals with a dot, e.g. 12.5 is sent as "12.5" in any locale.
                    requestData =
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "sector={0}&id={1}&action=pay&amount={2}&currency={3}&cvc={4}&token={5}&signature={6}&fee={7}&capture={8}",
                            sector, orderId, amount, currency, Escape(cvc), Escape(token), Escape(signature), fee, capture);
                }
                else
                {
                    // For an unknown card, the raw card fields are sent with get_token=1.
                    requestData =
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "sector={0}&id={1}&get_token=1&action=pay&amount={2}&currency={3}&pan={4}&name={5}&cvc={6}&month={7}&year={8}&signature={9}&fee={10}&capture={11}",
                            sector, orderId, amount, currency, Escape(pan), Escape(name), Escape(cvc), month, year, Escape(signature), fee, capture);
                }

                RestClient restClient = new RestClient
                {
                    BaseUrl = new Uri(urlString + "?" + requestData),
                    Timeout = timeoutMs
                };

                restClient.ClearHandlers();
                // Redirects are not followed, so a 302 reaches the check below and counts as
                // success along with 200; every other status yields ErrorStatusCode.
                restClient.FollowRedirects = false;

                var response = await AbstractSimpleServerRequester.LpExecuteTaskAsyncMethod(restClient, restRequest);

                if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Redirect) //success
                {
                    return SuccessString;
                }
                return ErrorStatusCode;
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("Cannot connect with LP", e);
                return null;
            }
        }
    }
}
