/*
 * Reads whether the partner server accepted a registration, plus its optional message.
 */
namespace BackendLibrary.Backend.ExternalIntegration.RegisterNewClient
{
    using System;
    using Network.Responses;
    using Network.ResponseParser;

    /// <summary>
    /// &lt;response type="register-new-client"&gt;&lt;accepted value="true|false"/&gt;&lt;message&gt;..&lt;/message&gt;?&lt;/response&gt;
    /// </summary>
    public class RegisterNewClientResponse : Response
    {
        public RegisterNewClientResponse(string responseString) : base(responseString)
        {
        }

        public bool Accepted { get; set; }
        public string Message { get; set; }

        public override void Parse()
        {
            // Convert.ToBoolean accepts "true" or "false" in any case and throws FormatException
            // on other text.
            Accepted = Convert.ToBoolean(RootElement.GetAttributeValueTag("accepted"));
            // A missing message element becomes an empty string. The task shows that string on
            // rejection.
            Message = RootElement.Contains("message") ? RootElement.GetCData("message") : "";
        }
    }
}
