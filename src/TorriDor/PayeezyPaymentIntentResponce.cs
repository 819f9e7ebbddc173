/*
 * Handles the intent response for the Payeezy gateway. ParsePaymentInfo stores the URL, keys,
 * tokens, currency, order id and customer number from the payment-info XML. Proceed hands this
 * instance, a minor-unit amount string and the entered card to PayeezyServerRequester. Only new
 * cards are sent; a stored card goes straight to the payment-status check. The reply selects a
 * status check, an error dialog that resets the model, or a dialog that shows the reply text.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.PaymentProcessing.GetPaymentStatus;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;

namespace TorriDor
{
	public class PayeezyPaymentIntentResponce : BasePaymentIntentResponce
	{
		public string Url { get; set; }
		public string ApiKey { get; set; }
		public string TaToken { get; set; }
		public string ApiSecret { get; set; }
		public string MerchantToken { get; set; }
		public string JsSecurityKey { get; set; }
		public string Currency { get; set; }
		public string CustomerNumber { get; set; }

		public PayeezyPaymentIntentResponce(string responseString) : base(responseString) { }

		public override void ParsePaymentInfo(XElement paymentInfo)
		{
			Url = paymentInfo.Element("url").Value;
			ApiKey = paymentInfo.Element("api-key").Value;
			ApiSecret = paymentInfo.Element("api-secret").Value;
			MerchantToken = paymentInfo.Element("merchant-token").Value;
			JsSecurityKey = paymentInfo.Element("js-security-key").Value;
			// ta-token is the only optional element. When it is absent, .Value throws and the
			// catch stores a fixed fallback literal; every other element throws if missing.
			try
			{
				TaToken = paymentInfo.Element("ta-token").Value;
			}
			catch
			{
				TaToken = "NOIW";
			}
			Currency = paymentInfo.Element("currency").Value;
			OrderId = Convert.ToInt32(paymentInfo.Element("order-id").Value);
			CustomerNumber = paymentInfo.Element("customer-number").Value;
		}

		public override void Proceed(BankCard _card, bool _needToRememberCard, decimal amount, decimal fee, string _cvv,
			string _pan, string _name, int _month, int _year)
		{
			var result = "";
			// The invariant NumberFormat is read-only, so it is cloned to get a writable copy. The
			// group separator is then emptied so thousands carry no separator.
			var info = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
			info.NumberGroupSeparator = "";
			// The amount becomes a digit string in minor units, e.g. 1234.5 gives "1234.50" and
			// then "123450". Because the integer part is #, 0.5 formats as ".50" and becomes "50".
			var tempAmount = amount.ToString("#,#.00", info);
			if(tempAmount.Contains("."))
			{
				tempAmount = tempAmount.Replace(".", "");
			}
			if(_card == null || !_card.KnownCard)
			{
				LpLogger.LOG_I("Will pay with unknown card");
				result = PayeezyServerRequester.DoRequestWithUnknownCard(_needToRememberCard, this, tempAmount, _cvv, _pan,
					_month, _year).Result;
			}
			else
			{
				// Any stored card, with or without 3-D Secure, skips the request, and the status
				// task always receives true.
				LpLogger.LOG_I("Will pay with known card");
				Engine.ScheduleTaskImmediately(new GetPaymentStatusTask(true));
				return;
			}

			// The constants come from StripeServerRequester. Any other non-null reply is shown to
			// the user as message text, and the model is not reset.
			switch (result)
			{
				case (StripeServerRequester.SuccessString):
					LpLogger.LOG_I("Got result from Payeezy server: OK");
					Engine.ScheduleTaskImmediately(new GetPaymentStatusTask(_needToRememberCard));
					break;
				case (StripeServerRequester.ErrorStatusCode):
					LpLogger.LOG_W("Got result from Payeezy server: ErrorStatusCode");

					LpBackend.Instance.Frontend.HideLoadingIndicator();

					ApplicationMessage.CreateOkMessage(
						MessageLogicType.PaymentProcessStatusCodeError,
						I18N.PAYMENT_PROCESS_FAILED_SERVER_ERROR);
					Engine.Instance.PaymentProcessingModel.Reset();
					Engine.Instance.Analytics.GoogleAnalytics
						.PAYMENT_PROCESSING_ON_ERROR("Got ErrorStatusCode result from Payeezy server");
					break;
				case null:
					LpLogger.LOG_W("Got null result from Payeezy server:");

					LpBackend.Instance.Frontend.HideLoadingIndicator();

					ApplicationMessage.CreateOkMessage(
						MessageLogicType.PaymentProcessNetworkError,
						I18N.PAYMENT_PROCESS_FAILED_SERVER_ERROR);
					Engine.Instance.PaymentProcessingModel.Reset();
					Engine.Instance.Analytics.GoogleAnalytics
						.PAYMENT_PROCESSING_ON_ERROR("Got null result from Payeezy server");
					break;
				default:
					LpLogger.LOG_I("Got result from Payeezy server: message to show");

					LpBackend.Instance.Frontend.HideLoadingIndicator();

					ApplicationMessage.CreateOkMessage(
						MessageLogicType.PaymentProcessStatusCodeError,
						result);
					break;
			}
		}
	}
}
