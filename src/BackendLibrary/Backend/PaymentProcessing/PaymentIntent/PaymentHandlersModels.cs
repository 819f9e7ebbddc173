/*
 * Data holders for the payment-type-specific part of a payment intent.
 * PaymentIntentRequest.Generate casts Handler to one of these subclasses according to the payment
 * model's Type and writes its properties as a nested element, so the subclass stored must match
 * that type.
 */
namespace BackendLibrary.Backend.PaymentProcessing.PaymentIntent
{
    public abstract class PaymentHandler
    {
    }

    public class GiftCertificateHandler : PaymentHandler
    {
        public int CertificateId { get; set; }
        /// <summary>
        /// Sent as the delivery-email element.
        /// </summary>
        public string CertificateEmail { get; set; }
        public int CertificateImageId { get; set; }
    }

    public class PublicUtilitiesHandler : PaymentHandler
    {
        public string PersonalAccount { get; set; }
        public decimal PurchaseAmount { get; set; }
        public string TechName { get; set; }
    }

    public class DonationHandler : PaymentHandler
    {
        public decimal PurchaseAmount { get; set; }
        public string PaymentSource { get; set; }
        public int PaymentPurposeId { get; set; }
    }

    public class NvServiceOrderHandler : PaymentHandler
    {
        public decimal PurchaseAmount { get; set; }
        public int OrderId { get; set; }
        public string TechName { get; set; }
        public string AccountNumber { get; set; }
    }

    public class DeliveryOrderHandler : PaymentHandler
    {
        public decimal PurchaseAmount { get; set; }
        public int OrderId { get; set; }
    }

    /// <summary>
    /// Written under the same delivery-order element as DeliveryOrderHandler, with an extra
    /// sales-outlet-id.
    /// </summary>
    public class DOHandler : PaymentHandler
    {
        public decimal PurchaseAmount { get; set; }
        public int OrderId { get; set; }
        public int OutletId { get; set; }
    }
}
