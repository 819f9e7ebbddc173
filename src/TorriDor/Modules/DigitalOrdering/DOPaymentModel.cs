using BackendLibrary;
using BackendLibrary.Backend.PaymentProcessing.PaymentIntent;

namespace TorriDor.Modules.DigitalOrdering
{
	/// <summary>
	/// Payment of the current digital order. The order id exists only after checkout, which runs
	/// just before the payment intent, so the handler is built from the order when it is read.
	/// </summary>
	public class DOPaymentModel : BasePaymentModel
	{
		public DOPaymentModel(decimal amount) : base(PaymentTypes.DigitalOrdering, amount)
		{
		}

		public override string HandlerType => "DIGITAL_ORDERING";

		public override PaymentHandler Handler =>
			new DOHandler
			{
				PurchaseAmount = Amount,
				OrderId = LpBackend.Instance.DOEngine.CurrentOrder.OrderId,
				OutletId = LpBackend.Instance.DOEngine.CurrentOrder.OutletId
			};
	}
}
