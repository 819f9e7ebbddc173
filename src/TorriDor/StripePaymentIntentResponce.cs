/*
 * Handles the intent response for the Stripe gateway. ParsePaymentInfo stores currency, API key,
 * order id and customer number. Proceed chooses a wallet payment, a new-card charge through
 * StripeServerRequester, or a direct status check for stored cards. Wallet payments use the token
 * held on the payment processing model. Proceed is async void, so callers cannot await it. The
 * reply drives a status check, an error dialog that resets the model, or a dialog that shows the
 * reply text.
 */
using System.Xml.Linq;
using BackendLibrary;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;
using BackendLibrary.Backend.PaymentProcessing.GetPaymentStatus;
using BackendLibrary.LogFolder;
using System;

namespace TorriDor
{
	public class StripePaymentIntentResponce : BasePaymentIntentResponce
	{
		public string Currency { get; set; }
		public string ApiKey { get; set; }
		public string CustomerNumber { get; set; }

		public StripePaymentIntentResponce(string responseString) : base(responseString) { }

		public override void ParsePaymentInfo(XElement paymentInfo)
		{
			Currency = paymentInfo.Element("currency").Value;
			ApiKey = paymentInfo.Element(XName.Get("api-key")).Value;
			OrderId = Convert.ToInt32(paymentInfo.Element("order-id").Value);
			CustomerNumber = paymentInfo.Element("customer-number").Value;
		}

		public override async void Proceed(BankCard _card, bool _needToRememberCard, decimal amount, decimal fee,
			string _cvv,
			string _pan,
			string _name,
			int _month, int _year)
		{
			// This check runs before the wallet check. A stored card without 3-D Secure therefore
			// skips the server even when a wallet payment is flagged.
			if(_card != null && _card.KnownCard && !_card.Need3DS)
			{
				LpLogger.LOG_I("Will pay with known card with no 3ds");
				Engine.ScheduleTaskImmediately(new GetPaymentStatusTask(true));
				return;
			}

            var result = "";

			if(Engine.Instance.PaymentProcessingModel.IsAppleOrAndroidPay)
			{
				LpLogger.LOG_W("Will pay with apple/android pay");

				// Capture comes from the base class and is forwarded to both request kinds.
				result = await StripeServerRequester.DoRequestAppleAndroidPay(OrderId, Currency, amount,
					Engine.Instance.PaymentProcessingModel.AppleOrAndroidToken, Capture);
			}
			else if(_card == null || !_card.KnownCard)
			{
				LpLogger.LOG_I("Will pay with unknown card");
				result = StripeServerRequester.DoRequestWithUnknownCard(_needToRememberCard, Capture, OrderId, amount,
					Currency, _cvv, _pan, _month, _year).Result;
			}
			else
			{
				// This branch is reached only by a stored card that needs 3-D Secure while no
				// wallet is in use. It is handled like the no-3DS case, with true for remembering
				// the card.
				LpLogger.LOG_I("Will pay with known card");
				Engine.ScheduleTaskImmediately(new GetPaymentStatusTask(true));
				return;
			}

			switch(result)
			{
				case StripeServerRequester.SuccessString:
					LpLogger.LOG_I("Got result from Stripe server: OK");
					Engine.ScheduleTaskImmediately(new GetPaymentStatusTask(_needToRememberCard));
					break;
				case StripeServerRequester.ErrorStatusCode:
					LpLogger.LOG_W("Got result from Stripe server: ErrorStatusCode");

					LpBackend.Instance.Frontend.HideLoadingIndicator();

					ApplicationMessage.CreateOkMessage(
						MessageLogicType.PaymentProcessStatusCodeError,
						I18N.PAYMENT_PROCESS_FAILED_SERVER_ERROR);
					Engine.Instance.PaymentProcessingModel.Reset();
					Engine.Instance.Analytics.GoogleAnalytics
						.PAYMENT_PROCESSING_ON_ERROR("Got ErrorStatusCode result from Stripe server");
					break;
				// A null reply is reported as a network error, separately from ErrorStatusCode.
				case null:
					LpLogger.LOG_W("Got null result from Stripe server:");

					LpBackend.Instance.Frontend.HideLoadingIndicator();

					ApplicationMessage.CreateOkMessage(
						MessageLogicType.PaymentProcessNetworkError,
						I18N.PAYMENT_PROCESS_FAILED_SERVER_ERROR);
					Engine.Instance.PaymentProcessingModel.Reset();
					Engine.Instance.Analytics.GoogleAnalytics
						.PAYMENT_PROCESSING_ON_ERROR("Got null result from Stripe server");
					break;
				default:
					// Any other string is shown verbatim as the message, and the processing model
					// is not reset.
					LpLogger.LOG_I("Got result from Stripe server: message to show");

					LpBackend.Instance.Frontend.HideLoadingIndicator();

					ApplicationMessage.CreateOkMessage(
						MessageLogicType.PaymentProcessStatusCodeError,
						result);
					break;
			}
		}
	}
}
