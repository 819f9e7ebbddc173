/*
 * Reads the reply to an SMS code request. Result comes from the root's result attribute through
 * Convert.ToBoolean, and Message comes from a message CDATA child, or is an empty string when that
 * child is absent.
 */
namespace BackendLibrary.Backend.ExternalIntegration.SmsCodeRequest
{
    using System;
    using Network.Responses;
    using Network.ResponseParser;

    public class SmsCodeRequestResponse : Response
    {

        public SmsCodeRequestResponse(string responseString) : base(responseString)
        {
        }

        public bool Result { get; set; }
        public string Message { get; set; }

        public override void Parse()
        {
            Result = Convert.ToBoolean(RootElement.GetAttributeValueTag("result"));
            Message = RootElement.Contains("message") ? RootElement.GetCData("message") : "";
        }
    }
}
