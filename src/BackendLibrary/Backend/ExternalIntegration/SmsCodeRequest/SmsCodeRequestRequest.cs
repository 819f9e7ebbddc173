/*
 * Builds the XML body for an 'sms-code-request' call. Between StartRequest and EndRequest it
 * writes the client's public id as an attribute and the phone number as CDATA inside a phone
 * element.
 */
namespace BackendLibrary.Backend.ExternalIntegration.SmsCodeRequest
{
    using EngineFolder;
    using Network.Requests;

    internal class SmsCodeRequestRequest : Request
    {
        private readonly string _phone;

        public SmsCodeRequestRequest(string phone) : base("sms-code-request")
        {
            _phone = phone;
        }

        public override void Generate()
        {
            StartRequest();
            Writer.WriteAttributeString("public-id", Engine.Instance.Model.PublicId.ToString());
            Writer.WriteStartElement("phone");
            Writer.WriteCData(_phone);
            Writer.WriteEndElement();
            EndRequest();
        }
    }
}
