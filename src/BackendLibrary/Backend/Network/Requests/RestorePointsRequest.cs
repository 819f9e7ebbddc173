/*
 * Builds the restore-account request from an email, a phone number, or both. Each value that is
 * present becomes its own CDATA child element.
 */
namespace BackendLibrary.Backend.Network.Requests
{
    /// <summary>
    /// &lt;request type="restore-account" protocol-version="9" client-id=".."&gt;&lt;email&gt;..&lt;/email&gt; or
    /// &lt;phone&gt;..&lt;/phone&gt;&lt;/request&gt;
    /// </summary>
    public class RestorePointsRequest : Request
    {
        private readonly string _email;
        private readonly string _phone;

        public RestorePointsRequest(string email, string phone) : base("restore-account")
        {
            _email = email;
            _phone = phone;
        }

        public override void Generate()
        {
            StartRequest();
            // Null, empty and whitespace-only values are skipped, so one element, both or neither
            // may be written. With both values blank, the request has no child elements.
            if (!string.IsNullOrWhiteSpace(_email))
            {
                Writer.WriteStartElement("email");
                Writer.WriteCData(_email.Trim());
                Writer.WriteEndElement();
            }
            if (!string.IsNullOrWhiteSpace(_phone))
            {
                Writer.WriteStartElement("phone");
                Writer.WriteCData(_phone.Trim());
                Writer.WriteEndElement();
            }
            EndRequest();
        }
    }
}
