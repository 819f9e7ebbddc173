/*
 * Saves a card as a customer at the Stripe customers endpoint and returns the new customer id, or
 * null on any failure. SaveCard strips spaces from the PAN, SaveCustomer builds the request and
 * reads the JSON reply, and SendPostRequest sends it through TlsSocketRequester.
 */
using System;
using System.Threading.Tasks;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.LogFolder;
using Newtonsoft.Json.Linq;
using Utils;

namespace TorriDor
{
	public class StripeConnectServerRequester
	{
		public const string SuccessString = "SUCCESS";
		public const string ErrorStatusCode = "ERROR_STATUS_CODE";

		const string HostSaveCard = "https://api.stripe.com/v1/customers";

		public static async Task<string> SaveCard(string cvc, string pan, int month, int year)
		{
			pan = pan.Replace(" ", "");

			return await SaveCustomer(pan, month, year, cvc);
		}

		private static async Task<string> SaveCustomer(string pan, int month, int year, string cvc)
		{
			try
			{
				// The secret key comes from the current gateway info. If that is not a
				// StripeGateInfo, the cast yields null, the property access throws, and the catch
				// returns null.
				var secretApiKey =
					(Engine.Instance.PaymentProcessingModel.PaymentGateInfo as StripeGateInfo).SecretApiKey;

				// The card fields are appended to the endpoint as query-string parameters, with
				// the PAN already free of spaces.
				var postObjects =
					$"?source[object]=card&source[number]={pan}&source[exp_month]={month}&source[exp_year]={year}&source[cvc]={cvc}";
				var requestResult = await SendPostRequest(HostSaveCard + postObjects, secretApiKey, "");
				var statusCode = requestResult.Item1;
				var content = requestResult.Item2;

				// Only a 200 status yields a value, the "id" field of the JSON body. A 402 logs
				// error.message from the body, and any other status falls through to null.
				if(statusCode == System.Net.HttpStatusCode.OK)
				{
					return (JObject.Parse(content)["id"]).ToString();
				}
				if(statusCode == System.Net.HttpStatusCode.PaymentRequired)
				{
					var messageToShow = (JObject.Parse(content)["error"]["message"]).ToString();
					LpLogger.LOG_W("Error message (stripe): " + messageToShow);
					return (null);
				}
			}
			catch(Exception e)
			{
				LpLogger.LOG_E("Cannot connect with stripe", e);
				return null;
			}
			return null;
		}

		private static async Task<Tuple<System.Net.HttpStatusCode, string>> SendPostRequest(string urlString, string apiKey, string header)
		{
			var result = await TlsSocketRequester.SendRequest(BackendLibrary.Backend.ModelFolder.Server.OutsideUrl(urlString), apiKey, "", header);

			// The numeric status is cast to HttpStatusCode so SaveCustomer can compare it with
			// named codes.
			var statusCode = (System.Net.HttpStatusCode)result.Item1;
			var content = result.Item2;
			return new Tuple<System.Net.HttpStatusCode, string>(statusCode, content);
		}
	}
}
