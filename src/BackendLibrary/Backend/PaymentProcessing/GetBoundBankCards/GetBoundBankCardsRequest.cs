/*
 * Serialises the request for the client's bound cards as a get-bound-bank-cards root that carries
 * only the public id and login attributes.
 */
namespace BackendLibrary.Backend.PaymentProcessing.GetBoundBankCards
{
    using System.Text;
    using System.Xml;

    public class GetBoundBankCardsRequest
    {
        public string Generate()
        {
            var sb = new StringBuilder();
            var writer = XmlWriter.Create(sb);
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            writer.WriteStartElement("get-bound-bank-cards");
            writer.WriteAttributeString("public-client-id", Backend.EngineFolder.Engine.Instance.Model.PublicId.ToString());
            writer.WriteAttributeString("client-login", Backend.EngineFolder.Engine.Instance.Model.ClientId);
            writer.WriteEndElement();
            writer.Close();
            writer.Dispose();
            // Every 'utf-16' in the text becomes 'utf-8', the same rewrite the forget-card request
            // uses.
            return sb.ToString().Replace("utf-16", "utf-8");
        }
    }
}
