/*
 * Reads whether the server took the sent user data. Result is false for null attribute text, and
 * Parse throws on any text other than true or false.
 */
using System;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// &lt;response type="send-user-data" result="true|false"/&gt;
    /// </summary>
    public class SendUserDataResponse : Response
    {
        public bool Result { get; private set; }

        public SendUserDataResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            Result = Convert.ToBoolean(RootElement.GetAttributeValue("result"));
        }
    }
}
