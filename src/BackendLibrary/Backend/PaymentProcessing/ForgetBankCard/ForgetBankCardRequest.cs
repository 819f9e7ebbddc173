/*
 * Serialises a request to unbind one bank card. The forget-bank-card root carries the client's
 * public id and login, and a single bank-card child holds the card's id.
 */
namespace BackendLibrary.Backend.PaymentProcessing.ForgetBankCard
{
    using System.Text;
    using System.Xml;
    using Internal;

    public class ForgetBankCardRequest
    {
        public string Generate(BankCard card)
        {
            var sb = new StringBuilder();
            var writer = XmlWriter.Create(sb);
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            writer.WriteStartElement("forget-bank-card");
            writer.WriteAttributeString("public-client-id", Backend.EngineFolder.Engine.Instance.Model.PublicId.ToString());
            writer.WriteAttributeString("client-login", Backend.EngineFolder.Engine.Instance.Model.ClientId);
            writer.WriteStartElement("bank-card");
            writer.WriteAttributeString("bank-card-id", card.BankCardId.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
            // The writer is closed before the builder is read, so all buffered output is in sb.
            writer.Close();
            writer.Dispose();
            // Every occurrence of 'utf-16' in the text, not only in the declaration, becomes
            // 'utf-8'.
            return sb.ToString().Replace("utf-16", "utf-8");
        }
    }
}
