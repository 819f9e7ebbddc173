/*
 * Builds the XML request for the partner's payment gate. It is a single get-payment-gate element
 * whose attributes carry the client's public id and login from the engine model.
 */
using System.Text;
using System.Xml;
using BackendLibrary.Backend.EngineFolder;

namespace TorriDor
{
    public class PaymentGateRequest
    {
        public string Generate()
        {
            var sb = new StringBuilder();
            var xmlWriter = XmlWriter.Create(sb);

            xmlWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");

            xmlWriter.WriteStartElement("get-payment-gate");

            xmlWriter.WriteAttributeString("public-client-id", Engine.Instance.Model.PublicId.ToString());
            xmlWriter.WriteAttributeString("client-login", Engine.Instance.Model.ClientId);

            xmlWriter.WriteEndElement();

            // Close flushes the writer into sb, so it must come before ToString.
            xmlWriter.Close();
            xmlWriter.Dispose();
            // The replace covers the whole string, so any "utf-16" in the output, attribute values
            // included, becomes utf-8.
            return sb.ToString().Replace("utf-16", "utf-8");
        }
    }
}
