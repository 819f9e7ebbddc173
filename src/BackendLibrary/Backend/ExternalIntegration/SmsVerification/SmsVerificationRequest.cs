/*
 * Builds the XML body for an 'sms-verification' call, carrying the public id attribute, the phone
 * number as CDATA and the code the user entered.
 */
namespace BackendLibrary.Backend.ExternalIntegration.SmsVerification
{
    using EngineFolder;
    using Network.Requests;

    internal class SmsVerificationRequest : Request
    {
        private readonly string _phone;
        private readonly string _smsCode;

        public SmsVerificationRequest(string phone, string smsCode) : base("sms-verification")
        {
            _phone = phone;
            _smsCode = smsCode;
        }

        public override void Generate()
        {
            StartRequest();
            Writer.WriteAttributeString("public-id", Engine.Instance.Model.PublicId.ToString());
            Writer.WriteStartElement("phone");
            Writer.WriteCData(_phone);
            Writer.WriteEndElement();
            // The code goes into a value attribute rather than CDATA, so XmlWriter escapes it as
            // attribute text.
            Writer.WriteStartElement("sms-code");
            Writer.WriteAttributeString("value", _smsCode);
            Writer.WriteEndElement();
            EndRequest();
        }
    }
}
