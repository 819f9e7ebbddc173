/*
 * Reads a phone-confirmation reply: whether the server accepted it, an optional message and
 * optional further confirmation details.
 */
using System;
using BackendLibrary.Backend.ModelFolder.Internal;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// &lt;response type="confirm-phone" accepted="true|false"&gt;&lt;text&gt;..&lt;/text&gt;?&lt;phone-confirmation .../&gt;?&lt;/response&gt;
    /// </summary>
    public class ConfirmPhoneResponse : Response
    {
        public bool Accepted { get; private set; }
        public string Text { get; private set; }
        public PhoneConfirmation PhoneConfirmation { get; private set; }

        public ConfirmPhoneResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            Accepted = Convert.ToBoolean(RootElement.GetAttributeValue("accepted"));
            // There is no empty-string fallback here, unlike the result texts of other replies, so
            // Text holds whatever GetCData returns when the text element is absent.
            Text = RootElement.GetCData("text");
            // The Contains check leaves PhoneConfirmation null when the element is missing, so
            // ParsePhoneConfirmation only ever sees an element that is present.
            PhoneConfirmation = RootElement.Contains("phone-confirmation")
                ? RootElement.GetElement("phone-confirmation").ParsePhoneConfirmation()
                : null;
        }
    }
}
