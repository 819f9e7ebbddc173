/*
 * Builds the XML body of a payment status query by hand with XmlWriter, not through XmlSerializer,
 * so the Xml attributes on the properties only describe the shape. The client id and login
 * attributes are read from Engine.Instance.Model when Generate runs; only RememberBankCard and
 * PaymentId come from the object.
 */
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.PaymentProcessing.GetPaymentStatus
{
    [XmlRoot(ElementName = "get-payment-status")]
    public class GetPaymentStatusRequest
    {
        [XmlAttribute(AttributeName = "public-client-id")]
        public int PublicClientId { get; set; }
        [XmlAttribute(AttributeName = "client-login")]
        public string ClientLogin { get; set; }
        [XmlElement(ElementName = "remember-bank-card")]
        public bool RememberBankCard { get; set; }
        [XmlElement(ElementName = "payment-id")]
        public int PaymentId { get; set; }

        public string Generate()
        {
            var xmlDoc = new StringBuilder();
            var writer = XmlWriter.Create(xmlDoc);
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            writer.WriteStartElement("get-payment-status");
            // PublicClientId and ClientLogin are not read here, so setting them has no effect on
            // the output.
            writer.WriteAttributeString("public-client-id", Engine.Instance.Model.PublicId.ToString());
            writer.WriteAttributeString("client-login", Engine.Instance.Model.ClientId);

            writer.WriteStartElement("remember-bank-card");
            // XmlWriter writes booleans as lowercase true or false.
            writer.WriteValue(RememberBankCard);
            writer.WriteEndElement();

            writer.WriteStartElement("payment-id");
            writer.WriteValue(PaymentId);
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.Close();
            writer.Dispose();
            // The StringBuilder-backed writer produces UTF-16 text, so every utf-16 substring is
            // rewritten to utf-8 and the declaration names utf-8.
            return xmlDoc.ToString().Replace("utf-16", "utf-8");
        }
    }
}
