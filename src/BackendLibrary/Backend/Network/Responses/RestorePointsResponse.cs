/*
 * Reads the answer to an account-restore request: Accepted comes from the accepted attribute, and
 * Text keeps the optional message exactly as GetCData returns it.
 */
using System;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// &lt;response type="restore-account" accepted="true|false"&gt;&lt;text&gt;..&lt;/text&gt;?&lt;/response&gt;
    /// </summary>
    public class RestorePointsResponse : Response
    {
        public bool Accepted { get; private set; }
        public string Text { get; private set; }

        public RestorePointsResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            // Null text gives false; text other than true or false in any case throws and fails
            // the reply.
            Accepted = Convert.ToBoolean(RootElement.GetAttributeValue("accepted"));
            Text = RootElement.GetCData("text");
        }
    }
}
