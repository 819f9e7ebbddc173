/*
 * Charges a card through the Payeezy REST API, either with the raw card fields or by first trading
 * the card for a security token and then paying with that token. DoRequestWithUnknownCard
 * normalises the number and year and picks a path. Both paths build a JSON body for DoRequest,
 * which signs it with an HMAC and posts it; the token path first calls GetToken, which sends a GET
 * through SendGetRequest and unwraps a callback-wrapped reply. Every path reports one string:
 * SuccessString, a gateway error message, ErrorStatusCode, or null when no usable answer came
 * back.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.PaymentProcessing;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace TorriDor
{
    public class PayeezyServerRequester
    {
        /// <summary>
        /// DoRequest returns this for HTTP 200 or 201, and callers compare against it to detect a
        /// completed transaction.
        /// </summary>
        public const string SuccessString = "SUCCESS";
        /// <summary>
        /// DoRequest returns this for any status other than 200, 201 or 402, so callers can tell a
        /// rejected request apart from a card error message or a null connection failure.
        /// </summary>
        public const string ErrorStatusCode = "ERROR_STATUS_CODE";

        public static async Task<string> DoRequestWithUnknownCard(bool saveCard, PayeezyPaymentIntentResponce response,
            string amount, string cvv, string pan, int month, int year)
        {
            // Spaces are removed so a grouped number such as "4111 1111 1111 1111" is sent and
            // typed as 16 digits. The year needs at least four digits: 2027 becomes "27" for the
            // MMYY expiry built later.
            pan = pan.Replace(" ", "");
            var yearStr = year.ToString().Substring(2, 2);

            return saveCard
                ? await DoRequestWithSaving(response, amount, pan, month, yearStr, cvv)
                : await DoRequestWithoutSaving(response, amount, pan, month, yearStr, cvv);
        }

        private static async Task<string> DoRequestWithoutSaving(PayeezyPaymentIntentResponce response, string amount,
            string pan, int month, string year, string cvc)
        {
            var id = response.OrderId;
            var requestJson = new JsonObject();
            requestJson.Add("merchant_ref", id);
            // When Capture is set a purchase transaction is sent; otherwise an authorize
            // transaction is sent.
            requestJson.Add("transaction_type", response.Capture ? "purchase" : "authorize");
            requestJson.Add("method", "credit_card");
            requestJson.Add("amount", amount);
            requestJson.Add("currency_code", response.Currency);
            var creditCard = new JsonObject();
            // GetCardType returns an empty string for numbers it does not recognise, and that
            // empty type is sent unchanged.
            creditCard.Add("type", GetCardType(pan));
            creditCard.Add("card_number", pan);
            creditCard.Add("cardholder_name", "Not Provided");
            // The expiry is MMYY: month 3 with year "27" gives "0327".
            creditCard.Add("exp_date", month.ToString("00") + year);
            creditCard.Add("cvv", cvc);
            requestJson.Add("credit_card", creditCard);

            var jsonString = requestJson.ToString();

            return await DoRequest(response, jsonString);
        }

        private static async Task<string> DoRequestWithSaving(PayeezyPaymentIntentResponce response, string amount,
            string pan, int month, string year, string cvc)
        {
            // The card is turned into a gateway token first. An empty or missing token ends the
            // payment here with null, which is the same value DoRequest uses for a failed
            // connection.
            var token = await GetToken(response, pan, month, year, cvc);

            if (string.IsNullOrWhiteSpace(token))
            {
                LpLogger.LOG_E("Cannot connect with Payeezy");
                return null;
            }

            var id = response.OrderId;

            // Despite its name, this holds the last four digits of the card number.
            var transactionTag = pan.Substring(pan.Length - 4, 4);
            var type = GetCardType(pan);
            var expiryDate = month.ToString("00") + year;


            // Packs order id, last four digits, token, card type and expiry into merchant_ref,
            // e.g. "42,1111, tok, visa, 0327". Only the first separator has no trailing space.
            var merchantRef = id + "," + transactionTag + ", " + token + ", " + type + ", " + expiryDate;


            var requestJson = new JsonObject();
            requestJson.Add("merchant_ref", merchantRef);
            requestJson.Add("transaction_type", response.Capture ? "purchase" : "authorize");
            // Method token tells the gateway to read the card from the token object below and not
            // from raw card fields.
            requestJson.Add("method", "token");
            requestJson.Add("amount", amount);
            requestJson.Add("currency_code", response.Currency);
            var tokenObject = new JsonObject();
            tokenObject.Add("token_type", "FDToken");
            requestJson.Add("token", tokenObject);
            var tokenData = new JsonObject();
            tokenData.Add("type", GetCardType(pan));
            tokenData.Add("value", token);
            tokenData.Add("cardholder_name", "Not Provided");
            tokenData.Add("exp_date", month.ToString("00") + year);
            tokenObject.Add("token_data", tokenData);

            var jsonString = requestJson.ToString();

            return await DoRequest(response, jsonString);
        }

        private static async Task<string> DoRequest(PayeezyPaymentIntentResponce response, string body)
        {
            try
            {
                var urlString = BackendLibrary.Backend.ModelFolder.Server.OutsideUrl(response.Url + "/v1/transactions");

                RestRequest restRequest = new RestRequest
                {
                    Method = Method.POST
                };
                restRequest.Parameters.Clear();

                RestClient restClient = new RestClient
                {
                    BaseUrl = new Uri(urlString),
                };

                restClient.ClearHandlers();
                // Redirects are not followed, so a 3xx reply reaches the status checks below and
                // ends as ErrorStatusCode.
                restClient.FollowRedirects = false;

                // The nonce is four random bytes read as an unsigned integer and reduced to at
                // most six decimal digits, e.g. 4000123456 becomes "123456". The nonce and the
                // millisecond timestamp go into both the signature and the headers, so the same
                // values must be used in both places.
                var nonceBytes = new byte[4];
                using (var rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(nonceBytes);
                }
                var nonce = (BitConverter.ToUInt32(nonceBytes, 0) % 1000000).ToString();
                var time = LpDateTime.DateTimeTotalMillis(LpDateTime.UtcNow).ToString();
                // The signature covers the exact body string attached below, so any change to the
                // body after this point leaves the Authorization header out of step with it.
                var authToken = CalculateHMAC(response.MerchantToken, response.ApiKey, body, response.ApiSecret,
                    nonce, time);

                restRequest.AddHeader("apikey", response.ApiKey);
                restRequest.AddHeader("pzsecret", response.ApiSecret);
                restRequest.AddHeader("token", response.MerchantToken);
                restRequest.AddHeader("timestamp", time);
                restRequest.AddHeader("nonce", nonce);
                restRequest.AddHeader("Authorization", authToken);
                restRequest.AddHeader("Content-type", "application/json;charset=UTF-8");
                restRequest.AddParameter("application/json", body.ToString(), ParameterType.RequestBody);

                var resp = await AbstractSimpleServerRequester.LpExecuteTaskAsyncMethod(restClient, restRequest);

                var httpStatusCode = resp.StatusCode;
                var content = resp.Content;

                // Both 201 and 200 count as success.
                if (httpStatusCode == HttpStatusCode.Created) //success
                {
                    return SuccessString;
                }
                if (httpStatusCode == HttpStatusCode.OK) //success
                {
                    return SuccessString;
                }
                // A 402 reply carries a gateway error whose message is returned to the caller. A
                // reply without error.message throws here, and the catch turns that into null.
                if (httpStatusCode == HttpStatusCode.PaymentRequired) // card error
                {
                    JObject objResult = JObject.Parse(content);
                    var errorMessage = objResult["error"]["message"].ToString();
                    LpLogger.LOG_W("Error message (payeezy): " + errorMessage);
                    return errorMessage;
                }
                LpLogger.LOG_W("Error code (payeezy): " + httpStatusCode + " " + content);
                return ErrorStatusCode;
            }
            catch (Exception e)
            {
                // Any exception, including network and JSON parsing errors, is logged and reported
                // as null.
                LpLogger.LOG_W("Exception (payeezy)", e);
                return null;
            }
        }

        private static async Task<string> GetToken(PayeezyPaymentIntentResponce response, string pan, int month,
            string year, string cvc)
        {
            try
            {
                // All card fields travel as query parameters on a GET. The callback parameter
                // makes the gateway wrap its JSON in a Payeezy.callback(...) call.
                var urlString = string.Format("?callback=Payeezy.callback&ta_token={0}&auth=false&type=FDToken",
                                    response.TaToken) + string.Format(
                                    "&credit_card.type={0}&credit_card.cardholder_name=Not Provided&credit_card.card_number={1}",
                                    GetCardType(pan), pan)
                                + string.Format("&credit_card.exp_date={0}&credit_card.cvv={1}&apikey={2}&js_security_key={3}",
                                    month.ToString("00") + year, cvc, response.ApiKey, response.JsSecurityKey);

                var responce1 = await SendGetRequest(BackendLibrary.Backend.ModelFolder.Server.OutsideUrl(response.Url + "/v1/securitytokens" + urlString), Method.GET, null);

                var httpStatusCode1 = responce1.Item1;
                var content1 = responce1.Item2;

                if (httpStatusCode1 == HttpStatusCode.OK) //success
                {
                    // Removes the callback prefix and every closing parenthesis so the JSON inside
                    // can be parsed. The token is then read from results.token.value.
                    string classicJson = content1.Replace("Payeezy.callback(", "").Replace(")", "");

                    JObject objResult = JObject.Parse(classicJson);
                    return objResult["results"]["token"]["value"].ToString();
                }
                // On 402 the gateway error message is logged and returned.
                if (httpStatusCode1 == HttpStatusCode.PaymentRequired) // card error
                {
                    JObject objResult = JObject.Parse(content1);

                    var errorMessage = objResult["error"]["message"].ToString();

                    LpLogger.LOG_W("Error message (stripe): " + errorMessage);
                    return errorMessage;
                }
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("Cannot connect with payeezy", e);
                return null;
            }

            // Any other status yields null, which DoRequestWithSaving treats as a failed
            // connection.
            return null;
        }

        /// <summary>
        /// Sends one request with the given method to a URL that already holds its query string,
        /// and returns the raw status and body as a pair. It catches nothing, so errors surface in
        /// the caller's try block.
        /// </summary>
        private static async Task<Tuple<HttpStatusCode, string>> SendGetRequest(string urlString, Method method, string body = null)
        {
            RestRequest restRequest = new RestRequest
            {
                Method = method
            };
            restRequest.Parameters.Clear();

            RestClient restClient = new RestClient
            {
                BaseUrl = new Uri(urlString),
            };

            restClient.ClearHandlers();
            restClient.FollowRedirects = false;

            var response = await AbstractSimpleServerRequester.LpExecuteTaskAsyncMethod(restClient, restRequest);

            HttpStatusCode httpStatusCode = response.StatusCode;
            string content = response.Content;

            return new Tuple<HttpStatusCode, string>(httpStatusCode, content);
        }

        /// <summary>
        /// Signs apiKey + nonce + time + token + body with HMAC-SHA256, keyed by the API secret.
        /// The hash is written as lowercase hex without dashes (bytes AB 01 give "ab01"), and that
        /// hex text, not the raw hash, is Base64-encoded for the Authorization header.
        /// </summary>
        private static string CalculateHMAC(string token, string apiKey, string jsonString, string apiSecret, string nonce, string time)
        {
            var data = apiKey + nonce + time + token + jsonString;
            var encoding = new System.Text.UTF8Encoding();
            HMACSHA256 hmaccsha256 = new HMACSHA256(encoding.GetBytes(apiSecret));
            encoding.GetBytes(data);
            string hmacString = BitConverter.ToString(hmaccsha256.ComputeHash(encoding.GetBytes(data)));
            hmacString = hmacString.Replace("-", "").ToLower();
            return Convert.ToBase64String(encoding.GetBytes(hmacString));
        }

        /// <summary>
        /// Classifies a card number by its first digit and its length. It returns a lowercase type
        /// name, or an empty string when no rule matches; null or blank input also gives an empty
        /// string.
        /// </summary>
        public static string GetCardType(string cardNumber)
        {
            if (string.IsNullOrWhiteSpace(cardNumber))
            {
                return "";
            }

            // All whitespace is removed before the length is measured, so "4111 1111 1111 1111"
            // counts as 16 digits.
            cardNumber = Regex.Replace(cardNumber.Trim(), @"\s+", string.Empty);

            int length = cardNumber.Length;

            switch (cardNumber[0])
            {
                // Numbers starting with 3 are told apart only by length: 14, 15 and 16 digits map
                // to three different labels, and any other length maps to empty.
                case '3':
                    switch (length)
                    {
                        case 14:
                            return "Diners Club";
                        case 15:
                            return "American Express";
                        case 16:
                            return "JCB";
                        default: return "";
                    }
                // A leading 4 matches at 13 or 16 digits. Other lengths fall through to the empty
                // result below, as do a leading 5 or 6 with a length other than 16.
                case '4':
                    if (length == 13 || length == 16)
                    {
                        return "visa";
                    }
                    break;
                case '5':
                    if (length == 16)
                    {
                        return "mastercard";
                    }
                    break;
                case '6':
                    if (length == 16)
                    {
                        return "discover";
                    }
                    break;
            }

            return "";
        }
    }
}
