/*
 * Handles the intent response for a gateway that needs only the order id from the payment-info
 * XML. Proceed ignores all card data and schedules the payment-status check.
 */
using System;
using System.Xml.Linq;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.PaymentProcessing.GetPaymentStatus;
using BackendLibrary.Backend.PaymentProcessing.Internal;

namespace TorriDor
{
	public class UsaEpayPaymentIntentResponce : BasePaymentIntentResponce
	{
		public UsaEpayPaymentIntentResponce(string responseString) : base(responseString)
		{
		}

		public override void ParsePaymentInfo(XElement paymentInfo)
		{
			OrderId = Convert.ToInt32(paymentInfo.Element("order-id").Value);
		}

		public override void Proceed(BankCard _card, bool _needToRememberCard, decimal amount, decimal fee, string _cvv,
			string _pan, string _name, int _month, int _year)
		{
			// Only _needToRememberCard influences the status task; the card, amount and fee are
			// unused.
			Engine.ScheduleTaskImmediately(new GetPaymentStatusTask(_needToRememberCard));
		}
	}
}
