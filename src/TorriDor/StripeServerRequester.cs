/*
 * Charges cards through the Stripe REST API with the secret key of the active gate, sending every
 * field as query parameters on POST requests made by TlsSocketRequester. A new card is either
 * charged directly or, when it is to be saved, first stored as a customer whose id is then
 * charged. Wallet payments charge a token supplied by the caller. Results follow one convention:
 * SuccessString, a card error message, ErrorStatusCode, or null after an exception.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.LogFolder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Utils;
using Object = System.Object;

namespace TorriDor
{
    public class StripeServerRequester
    {
        public const string SuccessString = "SUCCESS";
        public const string ErrorStatusCode = "ERROR_STATUS_CODE";

        private const string HostSaveCard = "https://api.stripe.com/v1/customers";
        private const string HostPay = "https://api.stripe.com/v1/charges";

        public static async Task<string> DoRequestWithUnknownCard(bool saveCard, bool capture, int orderId, decimal amount, string currency,
            string cvc, string pan, int month, int year)
        {
            // Spaces are removed from the number, and the amount is scaled to minor units here
            // once, e.g. 12.34 becomes 1234; the private methods only cast it to int.
            pan = pan.Replace(" ", "");
            amount *= 100;

            return saveCard
                ? await DoRequestWithSaving(amount, currency, orderId, pan, month, year, cvc, capture)
                : await DoRequestWithoutSaving(amount, currency, orderId, pan, month, year, cvc, capture);
        }

        public static async Task<string> DoRequestAppleAndroidPay(int orderId, string currency, decimal amount,
            string token, bool capture)
        {
            try
            {
                // The as cast yields null when the active gate info is not StripeGateInfo. The
                // exception that follows is caught below and reported as null.
                string secretKey = (Engine.Instance.PaymentProcessingModel.PaymentGateInfo as StripeGateInfo).SecretApiKey;
                amount *= 100;

                // The order id is used as both the description and metadata order_id. Capture
                // prints as True or False, and (int) drops any fraction left after scaling, e.g.
                // 12.345 gives 1234.
                var urlString = string.Format(
                    "?amount={0}&currency={1}&source={2}&description={3}&metadata[order_id]={4}&capture={5}",
                    (int) amount, currency, token, orderId, orderId, capture);

                var response = await SendPostRequest(HostPay + urlString, secretKey);
                var httpStatusCode = response.Item1;
                var content = response.Item2;

                if (httpStatusCode == HttpStatusCode.OK) //success
                {
                    return SuccessString;
                }
                // A 302 reply counts as success, like 200.
                if (httpStatusCode == (HttpStatusCode) 302)
                {
                    return SuccessString;
                }
                // A 402 reply carries error.message, which is returned as the result. If that
                // field is missing, the parse throws and the catch returns null.
                if (httpStatusCode == HttpStatusCode.PaymentRequired) // card error
                {
                    JObject objResult = JObject.Parse(content);
                    var errorMessage = objResult["error"]["message"].ToString();
                    LpLogger.LOG_W("Error message (stripe): " + errorMessage);
                    return errorMessage;
                }
                LpLogger.LOG_W("Error code (stripe): " + httpStatusCode + " " + content);
                return ErrorStatusCode;
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("Cannot connect with stripe", e);
                return null;
            }
        }

        /// <summary>
        /// Passes the fully built URL through Server.OutsideUrl and returns the numeric status,
        /// cast to HttpStatusCode, together with the body. Nothing is caught here, so errors reach
        /// the calling method's try block.
        /// </summary>
        private static async Task<Tuple<HttpStatusCode, string>> SendPostRequest(string urlString, string apiKey)
        {
            var response = await TlsSocketRequester.SendRequest(BackendLibrary.Backend.ModelFolder.Server.OutsideUrl(urlString), apiKey, "", "");
            HttpStatusCode httpStatusCode = (HttpStatusCode) response.Item1;
            string content = response.Item2;

            return new Tuple<HttpStatusCode, string>(httpStatusCode, content);
        }

        private static async Task<string> DoRequestWithSaving(decimal amount, string currency, int orderId, string pan,
            int month, int year, string cvc, bool capture, int timeoutMs = 90000)
        {
            try
            {
                string secretKey = (Engine.Instance.PaymentProcessingModel.PaymentGateInfo as StripeGateInfo).SecretApiKey;

                // Creates a customer with the card as its source, so the card is stored under that
                // customer and charged in a second request.
                var urlString = string.Format(
                    "?source[object]=card&source[number]={0}&source[exp_month]={1}&source[exp_year]={2}&source[cvc]={3}",
                    pan, month, year, cvc);

                var responce1 = await SendPostRequest(HostSaveCard + urlString, secretKey);

                var httpStatusCode1 = responce1.Item1;
                var content1 = responce1.Item2;

                if (httpStatusCode1 == HttpStatusCode.OK) //success
                {
                    // The id of the created customer becomes the charge source in
                    // DoRequestCustomer.
                    JObject objResult = JObject.Parse(content1);
                    string customerKey = objResult["id"].ToString();

                    return await DoRequestCustomer(orderId, amount, currency, customerKey, capture);
                }
                else if (httpStatusCode1 == HttpStatusCode.PaymentRequired) // card error
                {
                    JObject objResult = JObject.Parse(content1);

                    var errorMessage = objResult["error"]["message"].ToString();

                    LpLogger.LOG_W("Error message (stripe): " + errorMessage);
                    return errorMessage;
                }
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("Cannot connect with stripe", e);
                return null;
            }

            // Statuses other than 200 and 402 on customer creation end with null, not
            // ErrorStatusCode.
            return null;
        }

        /// <summary>
        /// Charges a stored customer. It has no try block of its own, so its exceptions surface in
        /// DoRequestWithSaving's catch and become null.
        /// </summary>
        private static async Task<string> DoRequestCustomer(int orderId, decimal amount, string currency,
            string customerKey, bool capture, int timeoutMs = 90000)
        {
            string secretKey = (Engine.Instance.PaymentProcessingModel.PaymentGateInfo as StripeGateInfo).SecretApiKey;

            var urlString = string.Format(
                "?customer={0}&amount={1}&currency={2}&capture={3}&metadata[order_id]={4}", customerKey, (int) amount,
                currency, capture, orderId);

            var response = await SendPostRequest(HostPay + urlString, secretKey);
            var httpStatusCode = response.Item1;
            var content = response.Item2;

            if (httpStatusCode == HttpStatusCode.OK) //success
            {
                return SuccessString;
            }
            if (httpStatusCode == (HttpStatusCode) 302)
            {
                return SuccessString;
            }
            if (httpStatusCode == HttpStatusCode.PaymentRequired) // card error
            {
                JObject objResult = JObject.Parse(content);
                var errorMessage = objResult["error"]["message"].ToString();
                LpLogger.LOG_W("Error message (stripe): " + errorMessage);
                return errorMessage;
            }
            LpLogger.LOG_W("Error code (stripe): " + httpStatusCode + " " + content);
            return ErrorStatusCode;
        }

        private static async Task<string> DoRequestWithoutSaving(decimal amount, string currency, int orderId,
            string pan, int month, int year, string cvc, bool capture, int timeoutMs = 90000)
        {
            try
            {
                string secretKey = (Engine.Instance.PaymentProcessingModel.PaymentGateInfo as StripeGateInfo).SecretApiKey;

                // Charges the card directly without creating a customer. Status handling matches
                // DoRequestAppleAndroidPay.
                var urlString = string.Format(
                    "?amount={0}&currency={1}&source[number]={2}&source[exp_month]={3}&source[exp_year]={4}&source[cvc]={5}&metadata[order_id]={6}&capture={7}",
                    (int) amount, currency, pan, month, year, cvc, orderId, capture);

                var response = await SendPostRequest(HostPay + urlString, secretKey);
                var httpStatusCode = response.Item1;
                var content = response.Item2;

                if (httpStatusCode == HttpStatusCode.OK) //success
                {
                    return SuccessString;
                }
                if (httpStatusCode == (HttpStatusCode) 302)
                {
                    return SuccessString;
                }
                if (httpStatusCode == HttpStatusCode.PaymentRequired) // card error
                {
                    JObject objResult = JObject.Parse(content);

                    var errorMessage = objResult["error"]["message"].ToString();

                    LpLogger.LOG_W("Error message (stripe): " + errorMessage);
                    return errorMessage;
                }
                LpLogger.LOG_W("Error code (stripe): " + httpStatusCode + " " + content);
                return ErrorStatusCode;
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("Cannot connect with stripe", e);
                return null;
            }
        }
    }
}
