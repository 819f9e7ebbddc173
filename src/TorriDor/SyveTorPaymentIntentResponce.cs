/*
 * Handles the intent response for a gateway served by StubServerRequester. ParsePaymentInfo reads
 * currency id, sector id, signature and order id. Proceed passes this instance with the card data
 * to the requester: new cards go by PAN, and stored cards that need 3-D Secure go by token. Unlike
 * the other intents here, any reply that is neither an error constant nor null still leads to the
 * payment-status check.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using BackendLibrary;
using BackendLibrary.Backend.PaymentProcessing.GetPaymentStatus;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;
using BackendLibrary.LogFolder;
using BackendLibrary.Backend.EngineFolder;

namespace TorriDor
{
	public class SyveTorPaymentIntentResponce : BasePaymentIntentResponce
	{
		public int CurrencyId { get; set; }
		public int SectorId { get; set; }
		public string Signature { get; set; }

		public SyveTorPaymentIntentResponce(string responseString) : base(responseString)
		{ }

		public override void ParsePaymentInfo(XElement paymentInfo)
		{
			// Every element is required. A missing one, or a non-numeric id, throws.
			CurrencyId = Convert.ToInt32(paymentInfo.Element("currency-id").Value);
			SectorId = Convert.ToInt32(paymentInfo.Element("sector-id").Value);
			Signature = paymentInfo.Element("signature").Value;
			OrderId = Convert.ToInt32(paymentInfo.Element("order-id").Value);
		}

		public override void Proceed(BankCard card, bool saveCard, decimal amount, decimal fee, string _cvv, string _pan, string _name, int _month, int _year)
		{
			// saveCard is ignored on this path, and the status task always receives true.
			if(card != null && card.KnownCard && !card.Need3DS)
			{
				LpLogger.LOG_I("Will pay with known card with no 3ds");
				Engine.ScheduleTaskImmediately(new GetPaymentStatusTask(true));
				return;
			}

            var result = "";

			if(card == null || !card.KnownCard)
			{
				LpLogger.LOG_I("Will pay with unknown card");
				// The requester receives this instance, so the parsed sector, currency, signature
				// and order id must already be set. The PAN loses its spaces, and a null name
				// becomes CARDHOLDER.
				result = StubServerRequester.DoRequestWithUnknownCard(this, amount, fee, _cvv,
					_pan.Replace(" ", ""), _name ?? "CARDHOLDER", _month, _year).Result;
			}
			else if(card.Need3DS)
			{
				LpLogger.LOG_I("Will pay with known card with 3ds");
				result = StubServerRequester.DoRequestWith3DSCard(this, amount, fee, _cvv, card.Token).Result;
			}

			switch(result)
			{
				// These constants come from StubServerRequester, not StripeServerRequester as in
				// the other intents.
				case StubServerRequester.SuccessString:
					LpLogger.LOG_I("Got result from LP server: OK");
					Engine.ScheduleTaskImmediately(new GetPaymentStatusTask(saveCard));
					break;
				case StubServerRequester.ErrorStatusCode:
					LpLogger.LOG_W("Got result from LP server: ErrorStatusCode");

					LpBackend.Instance.Frontend.HideLoadingIndicator();

					ApplicationMessage.CreateOkMessage(
						MessageLogicType.PaymentProcessStatusCodeError,
						I18N.PAYMENT_PROCESS_FAILED_SERVER_ERROR);
					Engine.Instance.PaymentProcessingModel.Reset();
					Engine.Instance.Analytics.GoogleAnalytics
						.PAYMENT_PROCESSING_ON_ERROR("Got ErrorStatusCode result from LP server");
					break;
				case null:
					LpLogger.LOG_W("Got null result from LP server:");

					LpBackend.Instance.Frontend.HideLoadingIndicator();

					ApplicationMessage.CreateOkMessage(
						MessageLogicType.PaymentProcessNetworkError,
						I18N.PAYMENT_PROCESS_FAILED_SERVER_ERROR);
					Engine.Instance.PaymentProcessingModel.Reset();
					Engine.Instance.Analytics.GoogleAnalytics
						.PAYMENT_PROCESSING_ON_ERROR("Got null result from LP server");
					break;
				default:
					// Any other reply is only logged and then handled exactly like success.
					LpLogger.LOG_I($"Got result from LP server: {result}");
					Engine.ScheduleTaskImmediately(new GetPaymentStatusTask(saveCard));
					break;
			}
		}
	}
}
