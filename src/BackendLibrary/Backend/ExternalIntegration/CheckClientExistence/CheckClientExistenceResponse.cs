/*
 * Reads the partner server's answer on whether a client exists, plus an optional message.
 */
namespace BackendLibrary.Backend.ExternalIntegration.CheckClientExistence
{
    using System;
    using Network.Responses;
    using Network.ResponseParser;

    /// <summary>
    /// &lt;response type="check-client-existence"&gt;&lt;exists value="true|false"/&gt;&lt;message&gt;..&lt;/message&gt;?&lt;/response&gt;
    /// </summary>
    public class CheckClientExistenceResponse : Response
    {
        public CheckClientExistenceResponse(string responseString) : base(responseString)
        {
        }

        public bool Exists { get; set; }
        public string Message { get; set; }

        public override void Parse()
        {
            // Convert.ToBoolean accepts "true" or "false" in any case and throws FormatException
            // on other text.
            Exists = Convert.ToBoolean(RootElement.GetAttributeValueTag("exists"));
            // A missing message element becomes an empty string rather than null.
            Message = RootElement.Contains("message") ? RootElement.GetCData("message") : "";
        }
    }
}
