using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.PaymentProcessing.PaymentIntent;

namespace TorriDor
{
	/// <summary>
	/// Payment of a utility bill; the bill's payment price is the starting amount and its
	/// commission applies.
	/// </summary>
	public class PublicUtilitiesPaymentModel : BasePaymentModel
	{
		public PublicUtilitiesPaymentModel(Bill bill) : base(PaymentTypes.PublicUtilities, (decimal)bill.TotalPaymentPrice)
		{
			Bill = bill;
		}

		public Bill Bill { get; private set; }

		public override decimal Commission => Bill.Commission;

		public override string HandlerType => "PUBLIC_UTILITIES";

		public override PaymentHandler Handler =>
			new PublicUtilitiesHandler
			{
				PersonalAccount = Bill.Uid,
				PurchaseAmount = Amount,
				TechName = Bill.TechName
			};
	}
}
