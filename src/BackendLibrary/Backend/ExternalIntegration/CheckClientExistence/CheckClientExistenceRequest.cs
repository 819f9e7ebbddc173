/*
 * Builds the XML body that asks the partner's server whether a phone number belongs to a client.
 * The base Request opens and closes the root element, and Generate fills in the public id, the
 * phone and the consent flag in between.
 */
namespace BackendLibrary.Backend.ExternalIntegration.CheckClientExistence
{
    using EngineFolder;
    using Network.Requests;

    /// <summary>
    /// &lt;request type="check-client-existence" protocol-version="9" client-id=".." public-id=".."&gt;
    /// &lt;phone&gt;+79123456789&lt;/phone&gt;&lt;agreement value="true|false"/&gt;&lt;/request&gt;
    /// </summary>
    internal class CheckClientExistenceRequest : Request
    {
        private readonly string _phone;
        private readonly bool _agreement;

        public CheckClientExistenceRequest(string phone, bool agreement) : base("check-client-existence")
        {
            _phone = phone;
            _agreement = agreement;
        }

        public override void Generate()
        {
            StartRequest();
            // The attribute must be written right after StartRequest opens the root element,
            // before any child element. An XmlWriter rejects attributes once element content has
            // begun.
            Writer.WriteAttributeString("public-id", Engine.Instance.Model.PublicId.ToString());
            Writer.WriteStartElement("phone");
            // CDATA carries the phone text without escaping characters such as "+".
            Writer.WriteCData(_phone);
            Writer.WriteEndElement();
            Writer.WriteStartElement("agreement");
            // Writes lowercase literals, unlike bool.ToString, which would give "True" or "False".
            Writer.WriteAttributeString("value", _agreement ? "true" : "false");
            Writer.WriteEndElement();
            EndRequest();
        }
    }
}
