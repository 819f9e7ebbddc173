/*
 * Builds the XML body for the save-bank-card call: a save-bank-card element carrying the client's
 * public id and login, holding one bank-card element with the token and the masked card number.
 */
using System.IO;
using System.Text;
using System.Xml;
using BackendLibrary.Backend.EngineFolder;

namespace TorriDor
{
    public class SendBankCardRequest
    {
        public string Generate(string token, string maskedPan)
        {
            var sb = new StringBuilder();
            var xmlWriter = XmlWriter.Create(sb);

            xmlWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");

            xmlWriter.WriteStartElement("save-bank-card");

            xmlWriter.WriteAttributeString("public-client-id", Engine.Instance.Model.PublicId.ToString());
            xmlWriter.WriteAttributeString("client-login", Engine.Instance.Model.ClientId);

            xmlWriter.WriteStartElement("bank-card");

            xmlWriter.WriteAttributeString("token", token);
            xmlWriter.WriteAttributeString("masked-pan", maskedPan);

            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement();

            // Closing flushes the writer into the StringBuilder, so sb must be read only after
            // this.
            xmlWriter.Close();
            xmlWriter.Dispose();
            return sb.ToString().Replace("utf-16", "utf-8");
        }
    }
}
