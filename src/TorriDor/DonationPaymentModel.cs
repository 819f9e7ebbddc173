using BackendLibrary.Backend.PaymentProcessing.PaymentIntent;
using TorriDor.ModelFolder.Cards.Coupons;

namespace TorriDor
{
	/// <summary>
	/// Payment made from a make-payment card for one of its purposes; the card's suggested price
	/// is the starting amount and its commission applies.
	/// </summary>
	public class DonationPaymentModel : BasePaymentModel
	{
		public DonationPaymentModel(int paymentPurposeId, MakePaymentCard card) : base(PaymentTypes.Donation, card.PaymentPriceSuggest)
		{
			PaymentPurposeId = paymentPurposeId;
			Card = card;
		}

		public int PaymentPurposeId { get; private set; }

		public MakePaymentCard Card { get; private set; }

		public override decimal Commission => Card.Commission;

		public override string HandlerType => "DONATION";

		public override PaymentHandler Handler =>
			new DonationHandler
			{
				PurchaseAmount = Amount,
				PaymentSource = Card.Id.ToString(),
				PaymentPurposeId = PaymentPurposeId
			};
	}
}
