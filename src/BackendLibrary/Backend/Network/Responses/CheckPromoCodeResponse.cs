/*
 * Reads a promo-code check reply: the result word, the result text and the phone-confirmation
 * details built by the shared ParsePhoneConfirmation helper.
 */
using BackendLibrary.Backend.ModelFolder.Internal;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// &lt;response type="check-promo-code" result="accepted|rejected|retry"&gt;&lt;result-text&gt;..&lt;/result-text&gt;
    /// &lt;phone-confirmation .../&gt;?&lt;/response&gt;
    /// </summary>
    public class CheckPromoCodeResponse : Response
    {
        /// <summary>
        /// Result stays as raw text, one of accepted, rejected or retry in the reply format; it is
        /// not mapped to an enum, so callers compare strings.
        /// </summary>
        public string Result { get; private set; }
        public string ResultText { get; private set; }
        public PhoneConfirmation PhoneConfirmation { get; private set; }

        public CheckPromoCodeResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            Result = RootElement.GetAttributeValue("result");
            ResultText = RootElement.GetCData("result-text") ?? "";
            PhoneConfirmation = RootElement.GetElement("phone-confirmation").ParsePhoneConfirmation();
        }
    }
}
