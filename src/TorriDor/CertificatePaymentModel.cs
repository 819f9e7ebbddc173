/*
 * Carries a gift-certificate purchase through the payment flow. The base class gets the
 * BuyCertificate type and the amount. Each read of Handler builds a GiftCertificateHandler from
 * the certificate id, design id and delivery e-mail, tagged by HandlerType "CERTIFICATE".
 */
using BackendLibrary.Backend.PaymentProcessing.PaymentIntent;

namespace TorriDor
{
	/// <summary>
	/// Purchase of a gift certificate in the chosen design, sent to the given e-mail.
	/// </summary>
	public class CertificatePaymentModel : BasePaymentModel
	{
		public CertificatePaymentModel(int certificateId, int certificateImageId, string deliveryEmail, decimal amount) : base(PaymentTypes.BuyCertificate, amount)
		{
			CertificateId = certificateId;
			CertificateImageId = certificateImageId;
			DeliveryEmail = deliveryEmail;
		}

		public int CertificateId { get; private set; }

		public int CertificateImageId { get; private set; }

		public string DeliveryEmail { get; private set; }

		public override string HandlerType => "CERTIFICATE";

		/// <summary>
		/// A new handler is built on every read, so changes made to one returned handler are not
		/// seen by the next.
		/// </summary>
		public override PaymentHandler Handler =>
			new GiftCertificateHandler
			{
				CertificateId = CertificateId,
				CertificateImageId = CertificateImageId,
				CertificateEmail = DeliveryEmail
			};
	}
}
