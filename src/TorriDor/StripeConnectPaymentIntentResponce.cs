/*
 * Handles the intent response for the Stripe Connect gateway by storing currency, API key, order
 * id and customer number from the payment-info XML. Proceed sends no card data itself and only
 * schedules the payment-status check.
 */
using System;
using System.Xml.Linq;
using BackendLibrary.Backend.PaymentProcessing.GetPaymentStatus;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Backend.EngineFolder;

namespace TorriDor
{
	public class StripeConnectPaymentIntentResponce : BasePaymentIntentResponce
	{
		public string Currency { get; set; }
		public string ApiKey { get; set; }
		public string CustomerNumber { get; set; }

		public StripeConnectPaymentIntentResponce(string responseString) : base(responseString) { }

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
			// Card, amount and fee arguments are unused. Only _needToRememberCard reaches the
			// status task.
			Engine.ScheduleTaskImmediately(new GetPaymentStatusTask(_needToRememberCard));
		}
	}
}
