/*
 * Registers a card with the gateway's SOAP API in two calls: addCustomer, then
 * addCustomerPaymentMethod with the customer number from the first reply. SaveCard returns that
 * number. It returns null after logging when either call is not HTTP 200, when no number comes
 * back, or when anything throws. Card fields and a per-call seed live in static fields that
 * GenerateToken and the request builders read, so the builders depend on SaveCard setting them
 * first, and concurrent SaveCard calls share them.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.LogFolder;
using BackendLibrary.SocialNetworks;
using RestSharp;


namespace TorriDor
{
	public class UsaEpayServerRequester
	{
		private static string _cvc;
		private static string _pan;
		private static string _month;
		private static string _year;
		private static string _seed;

		/// <summary>
		/// SOAP envelope; {0} receives the operation element.
		/// </summary>
		private const string Body =
				"<?xml version=\"1.0\" encoding=\"UTF-8\"?><SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:ns1=\"urn:usaepay\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:SOAP-ENC=\"http://schemas.xmlsoap.org/soap/encoding/\" SOAP-ENV:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\"><SOAP-ENV:Body>{0}</SOAP-ENV:Body></SOAP-ENV:Envelope>";

		public static async Task<string> SaveCard(string cvc, string pan, int month, int year)
		{
			try
			{
				_cvc = cvc;
				_pan = pan;
				// Pads to two digits: 7 becomes "07", so with year 2027 the expiration sent is
				// "072027".
				_month = month < 10 ? "0" + month : month.ToString();
				_year = year.ToString();

				// A fresh seed of 32 hex characters for each SaveCard call, used in the tokens of
				// both requests.
				_seed = Guid.NewGuid().ToString().Replace("-", "");

				// ReSharper disable once PossibleNullReferenceException
				string url = (Engine.Instance.PaymentProcessingModel.PaymentGateInfo as UsaEpayGateInfo).ApiUrl;

				var custResponse = await SendRequest(url, AddCustomerRequest());

				if (custResponse.Item1 != HttpStatusCode.OK)
				{
					LpLogger.LOG_W("UsaEpay did not create customer " + custResponse.Item1 + " " + custResponse.Item2);
					return null;
				}

				string customerNumber = GetCustomerNumber(custResponse.Item2);

				if (string.IsNullOrWhiteSpace(customerNumber))
				{
					LpLogger.LOG_W("UsaEpay: no customer number: " + custResponse.Item2);
					return null;
				}

				var ccResponse = await SendRequest(url, AddCustomerPaymentMethodRequest(customerNumber));

				if (ccResponse.Item1 != HttpStatusCode.OK)
				{
					LpLogger.LOG_W("UsaEpay did not create payment method " + ccResponse.Item1 + " " + ccResponse.Item2);
					return null;
				}

				LpLogger.LOG_I("UsaEpay has created payment method and customer");

				return customerNumber;
			}
			catch (Exception ex)
			{
				LpLogger.LOG_W("UsaEpay exception", ex);
			}
			return null;
		}

		private static String GetCustomerNumber(string response)
		{
			if (string.IsNullOrWhiteSpace(response))
			{
				return null;
			}
			var reader = new StringReader(response);
			var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
			// Root.Value joins all text under the root element, so this returns the customer
			// number only when that is the reply's sole text; DTDs are ignored and no resolver is
			// used.
			return XDocument.Load(XmlReader.Create(reader, settings)).Root.Value;
		}

		private static async Task<Tuple<HttpStatusCode, string>> SendRequest(string urlString, String body)
		{

			var httpRequestMethod = Method.POST;
			RestRequest request = new RestRequest() { Method = httpRequestMethod };

			request.Parameters.Clear();

			// Redirects are not followed and the default handlers are cleared; the body is posted
			// as raw application/xml.
			var client = new RestClient() { BaseUrl = new Uri(BackendLibrary.Backend.ModelFolder.Server.OutsideUrl(urlString)) };
			client.ClearHandlers();
			client.FollowRedirects = false;

			request.AddParameter("application/xml", body, ParameterType.RequestBody);

			// Non-OK statuses are returned rather than thrown, so SaveCard checks Item1.
			var response = await AbstractSimpleServerRequester.LpExecuteTaskAsyncMethod(client, request);

			var status = response.StatusCode;

			var content = response.Content;

			return new Tuple<HttpStatusCode, string>(status, content);
		}

		/// <summary>
		/// Builds the security token: an MD5 of source key, seed and pin, sent together with the
		/// seed and the source key, with ClientIP left empty.
		/// </summary>
		private static string GenerateToken()
		{
			// ReSharper disable once PossibleNullReferenceException
			string sourceKey = (Engine.Instance.PaymentProcessingModel.PaymentGateInfo as UsaEpayGateInfo).SourceKey;

			string pin = (Engine.Instance.PaymentProcessingModel.PaymentGateInfo as UsaEpayGateInfo).Pin;

			string hash = GenerateHash(sourceKey + _seed + pin);

			var token = "<Token xsi:type=\"ns1:ueSecurityToken\"><ClientIP xsi:type=\"xsd:string\"></ClientIP><PinHash xsi:type=\"ns1:ueHash\"><HashValue xsi:type=\"xsd:string\">{0}</HashValue><Seed xsi:type=\"xsd:string\">{1}</Seed><Type xsi:type=\"xsd:string\">md5</Type></PinHash><SourceKey xsi:type=\"xsd:string\">{2}</SourceKey></Token>";

			return string.Format(token, hash, _seed, sourceKey);
		}

		private static string AddCustomerRequest()
		{

			var token = GenerateToken();

			var content = "<ns1:addCustomer>" + token + "<CustomerData/></ns1:addCustomer>";

			return string.Format(Body, content);
		}

		private static string AddCustomerPaymentMethodRequest(string customerNumber)
		{

			var token = GenerateToken();
			var content = "<ns1:addCustomerPaymentMethod>" + token +
				"<CustNum xsi:type=\"xsd:integer\">{0}</CustNum><PaymentMethod xsi:type=\"ns1:PaymentMethod\"><CardExpiration xsi:type=\"xsd:string\">{1}</CardExpiration><CardNumber xsi:type=\"xsd:string\">{2}</CardNumber><CardCode xsi:type=\"xsd:string\">{3}</CardCode></PaymentMethod></ns1:addCustomerPaymentMethod>";
			// Fills in the customer number, the expiration, the card number and the card code, in
			// that order.
			content = string.Format(content, customerNumber, _month + _year, _pan, _cvc);

			return string.Format(Body, content);
		}

		/// <summary>
		/// Lowercase hex of the MD5 digest: 16 bytes give 32 characters.
		/// </summary>
		private static string GenerateHash(string input)
		{
			var hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(input));
			var result = new StringBuilder();
			for (var i = 0; i < hash.Length; i++)
			{
				result.Append(hash[i].ToString("x2"));
			}
			return result.ToString();
		}
	}
}
