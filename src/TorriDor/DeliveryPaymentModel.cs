/*
 * Payment of a delivery order: the order id given at construction and the current Amount go into a
 * new DeliveryOrderHandler each time Handler is read.
 */
using BackendLibrary.Backend.PaymentProcessing.PaymentIntent;

namespace TorriDor
{
	/// <summary>
	/// Payment of a delivery order already created on the loyalty server.
	/// </summary>
	public class DeliveryPaymentModel : BasePaymentModel
	{
		public DeliveryPaymentModel(int orderId, decimal amount) : base(PaymentTypes.DeliveryOrder, amount)
		{
			DeliveryOrderId = orderId;
		}

		/// <summary>
		/// Lets subclasses choose their own payment type; DeliveryOrderId stays 0 until set.
		/// </summary>
		protected DeliveryPaymentModel(PaymentTypes type, decimal amount) : base(type, amount)
		{
		}

		public int DeliveryOrderId { get; set; }

		public override string HandlerType => "DELIVERY_ORDER";

		/// <summary>
		/// Built on every read, so an Amount changed after construction is what gets sent.
		/// </summary>
		public override PaymentHandler Handler =>
			new DeliveryOrderHandler
			{
				PurchaseAmount = Amount,
				OrderId = DeliveryOrderId
			};
	}
}
