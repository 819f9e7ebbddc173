/*
 * Describes a payment for an order of the NV service type, built on the delivery payment model. It
 * reports FeePercent as its commission and builds the handler that carries the payment data.
 */
using BackendLibrary.Backend.PaymentProcessing.PaymentIntent;
using RestSharp;

namespace TorriDor.Modules.Billing
{
	public class NvServicePaymentModel : DeliveryPaymentModel
	{
		public NvServicePaymentModel(decimal amount) : base(PaymentTypes.NvServiceOrder, amount)
		{
		}

		public string TechName { get; set; }

		public string AccountNumber { get; set; }

		public string CustomHeader { get; set; }

		public decimal FeePercent { get; set; }

		public override decimal Commission => FeePercent;

		public override string HandlerType => "NV_SERVICE_ORDER";

		/// <summary>
		/// A new handler is built on every read. It copies the amount, tech name, order id and
		/// account number, but not CustomHeader or FeePercent.
		/// </summary>
		public override PaymentHandler Handler => 
			new NvServiceOrderHandler
			{
				PurchaseAmount = Amount,
				TechName = TechName,
				OrderId = DeliveryOrderId,
				AccountNumber = AccountNumber
			};
	}
}
