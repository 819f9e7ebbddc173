/*
 * Reads a registration reply into the client id, a numeric public id and the multi-city and
 * multi-language flags, all set by Parse while the base constructor runs.
 */
using System;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// &lt;response type="register"&gt;&lt;client id="{client id}" public-id="{int}"/&gt;&lt;multi-city value="true|false"/&gt;
    /// &lt;multi-language value="true|false"/&gt;&lt;/response&gt;
    /// </summary>
    public class RegisterResponse : Response
    {
        public string ClientId { get; private set; }
        public int PublicId { get; private set; }
        public bool MultiCity { get; private set; }
        public bool MultiLanguage { get; private set; }

        public RegisterResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            var client = RootElement.GetElement("client");
            ClientId = client.GetAttributeValue("id");
            // Convert.ToInt32 turns "42" into 42 and null text into 0; non-numeric text throws
            // FormatException, which escapes the constructor.
            PublicId = Convert.ToInt32(client.GetAttributeValue("public-id"));
            // Convert.ToBoolean accepts "true" or "false" in any case; null text gives false and
            // any other text throws.
            MultiCity = Convert.ToBoolean(RootElement.GetAttributeValueTag("multi-city"));
            MultiLanguage = Convert.ToBoolean(RootElement.GetAttributeValueTag("multi-language"));
        }
    }
}
