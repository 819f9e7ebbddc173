/*
 * Holds the reply to a request for a phone-confirmation SMS code. Parse copies the result
 * attribute and the text element's content into Result and Text with no fallback, unlike replies
 * that substitute empty text for missing parts.
 */
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// &lt;response type="request-phone-confirmation-sms-code" result="code-sent|phone-exists|use-techsupport"&gt;
    /// &lt;text&gt;..&lt;/text&gt;?&lt;/response&gt;
    /// </summary>
    public class PhoneConfirmationSmsCodeResponse : Response
    {
        public string Result { get; private set; }
        public string Text { get; private set; }

        public PhoneConfirmationSmsCodeResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            Result = RootElement.GetAttributeValue("result");
            Text = RootElement.GetCData("text");
        }
    }
}
