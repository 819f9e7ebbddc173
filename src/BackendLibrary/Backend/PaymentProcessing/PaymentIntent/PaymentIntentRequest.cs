/*
 * Builds the XML payment-intent body sent to the payment processing server. Generate writes the
 * document by hand with XmlWriter. It reads the client identity, the fee switch and the payment
 * type from Engine.Instance, and takes the bank card, handler type, amounts and Handler object
 * from properties that PaymentIntentTask fills. The Xml serialization attributes on the class play
 * no part in Generate. The nested handler element is chosen from the payment model's Type, and
 * Handler is cast to the subclass that type implies.
 */
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.LogFolder;
using TorriDor;

namespace BackendLibrary.Backend.PaymentProcessing.PaymentIntent
{
    [XmlRoot(ElementName = "payment-intent")]
    [KnownType(typeof(Renci.SshNet.Common.BigInteger))]
    public class PaymentIntentRequest
    {
        /// <summary>
        /// Generate ignores PublicClientId and ClientLogin and writes the values from
        /// Engine.Instance.Model instead.
        /// </summary>
        [XmlAttribute(AttributeName = "public-client-id")]
        public int PublicClientId { get; set; }
        [XmlAttribute(AttributeName = "client-login")]
        public string ClientLogin { get; set; }
        [XmlElement(ElementName = "bank-card-id")]
        public int BankCardId { get; set; }
        /// <summary>
        /// Written as handler-type; apart from that, it only appears in the log message of the
        /// switch default and does not choose the nested element.
        /// </summary>
        public string HandlerType { get; set; }
        [XmlElement(ElementName = "purchase-amount")]
        public decimal PurchaseAmount { get; set; }
        /// <summary>
        /// Written only when the payment model says the commission is shown; otherwise there is no
        /// fee element even if Fee is non-zero.
        /// </summary>
        public decimal Fee { get; set; }
        /// <summary>
        /// Must hold the handler subclass that matches the payment model's Type. Generate casts it
        /// directly, so in every case except the default a mismatch throws InvalidCastException and
        /// null throws NullReferenceException.
        /// </summary>
        [XmlAnyElement]
        public PaymentHandler Handler { get; set; }

        public string Generate()
        {
            var xmlDoc = new StringBuilder();
            var writer = XmlWriter.Create(xmlDoc);
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            writer.WriteStartElement("payment-intent");
            writer.WriteAttributeString("public-client-id", Engine.Instance.Model.PublicId.ToString());
            writer.WriteAttributeString("client-login", Engine.Instance.Model.ClientId);

            // Zero means no card was chosen, and the element is left out entirely.
            if (BankCardId != 0)
            {
                writer.WriteStartElement("bank-card-id");
                writer.WriteValue(BankCardId);
                writer.WriteEndElement();
            }

            writer.WriteStartElement("handler-type");
            writer.WriteValue(HandlerType);
            writer.WriteEndElement();

            writer.WriteStartElement("purchase-amount");
            // The F format with en-US gives two decimals and a period with no group separators,
            // e.g. 1234.5 becomes 1234.50.
            writer.WriteValue(PurchaseAmount.ToString("F", new CultureInfo("en-US")));
            writer.WriteEndElement();

            if (Engine.Instance.PaymentProcessingModel.NeedToShowComission())
            {
                writer.WriteStartElement("fee");
                writer.WriteValue(Fee.ToString("F", new CultureInfo("en-US")));
                writer.WriteEndElement();
            }

            // The nested element depends on the model's Type, not on HandlerType. Each branch
            // opens its element, writes the children and closes it, so the final WriteEndElement
            // below closes payment-intent.
            switch (Engine.Instance.PaymentProcessingModel.Type)
            {
                case BasePaymentModel.PaymentTypes.Donation:
                    writer.WriteStartElement("donation");
                    writer.WriteStartElement("purchase-amount");
                    // The handler carries its own purchase amount, written separately from the
                    // top-level purchase-amount; nothing here compares the two.
                    writer.WriteValue(((DonationHandler)Handler).PurchaseAmount.ToString("F", new CultureInfo("en-US")));
                    writer.WriteEndElement();
                    writer.WriteStartElement("payment-source");
                    writer.WriteValue(((DonationHandler)Handler).PaymentSource);
                    writer.WriteEndElement();
                    writer.WriteStartElement("payment-purpose-id");
                    writer.WriteValue(((DonationHandler)Handler).PaymentPurposeId);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    break;
                case BasePaymentModel.PaymentTypes.NvServiceOrder:
                    writer.WriteStartElement("nv-service-order");
                    writer.WriteStartElement("purchase-amount");
                    writer.WriteValue(((NvServiceOrderHandler)Handler).PurchaseAmount.ToString("F", new CultureInfo("en-US")));
                    writer.WriteEndElement();
                    writer.WriteStartElement("order-id");
                    // The order id is written through ToString as plain decimal digits.
                    writer.WriteValue(((NvServiceOrderHandler)Handler).OrderId.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("tech-name");
                    writer.WriteValue(((NvServiceOrderHandler)Handler).TechName);
                    writer.WriteEndElement();

                    writer.WriteStartElement("account-number");
                    writer.WriteValue(((NvServiceOrderHandler)Handler).AccountNumber);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    break;
                case BasePaymentModel.PaymentTypes.BuyCertificate:
                    writer.WriteStartElement("certificate");
                    writer.WriteStartElement("certificate-id");
                    writer.WriteValue(((GiftCertificateHandler)Handler).CertificateId);
                    writer.WriteEndElement();
                    writer.WriteStartElement("certificate-image-id");
                    writer.WriteValue(((GiftCertificateHandler)Handler).CertificateImageId);
                    writer.WriteEndElement();
                    writer.WriteStartElement("delivery-email");
                    writer.WriteValue(((GiftCertificateHandler)Handler).CertificateEmail);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    break;
                case BasePaymentModel.PaymentTypes.PublicUtilities:
                    writer.WriteStartElement("public-utilities");
                    writer.WriteStartElement("personal-account");
                    writer.WriteValue(((PublicUtilitiesHandler)Handler).PersonalAccount);
                    writer.WriteEndElement();
                    writer.WriteStartElement("purchase-amount");
                    writer.WriteValue(((PublicUtilitiesHandler)Handler).PurchaseAmount.ToString("F", new CultureInfo("en-US")));
                    writer.WriteEndElement();
                    writer.WriteStartElement("tech-name");
                    writer.WriteValue(((PublicUtilitiesHandler)Handler).TechName);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    break;
                case BasePaymentModel.PaymentTypes.DeliveryOrder:
                    writer.WriteStartElement("delivery-order");
                    writer.WriteStartElement("purchase-amount");
                    writer.WriteValue(((DeliveryOrderHandler)Handler).PurchaseAmount.ToString("F", new CultureInfo("en-US")));
                    writer.WriteEndElement();
                    writer.WriteStartElement("order-id");
                    writer.WriteValue(((DeliveryOrderHandler)Handler).OrderId.ToString());
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    break;
                // Digital ordering reuses the delivery-order element name and adds sales-outlet-id
                // from the outlet.
                case BasePaymentModel.PaymentTypes.DigitalOrdering:
                    writer.WriteStartElement("delivery-order");
                    writer.WriteStartElement("purchase-amount");
                    writer.WriteValue(((DOHandler)Handler).PurchaseAmount.ToString("F", new CultureInfo("en-US")));
                    writer.WriteEndElement();
                    writer.WriteStartElement("order-id");
                    writer.WriteValue(((DOHandler)Handler).OrderId.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("sales-outlet-id");
                    writer.WriteValue(((DOHandler)Handler).OutletId.ToString());
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    break;
                default:
                    // Any other type produces a payment-intent with no nested handler element, and
                    // only an error is logged.
                    LpLogger.LOG_E("Invalid handler type: " + HandlerType);
                    break;
            }

            writer.WriteEndElement();
            writer.Close();
            writer.Dispose();
            // Same utf-16 to utf-8 rewrite as in the status request, because the
            // StringBuilder-backed writer emits UTF-16 text.
            return xmlDoc.ToString().Replace("utf-16", "utf-8");
        }
    }
}
