/*
 * Reads the verification reply. Accepted is parsed from the root's accepted attribute with
 * Convert.ToBoolean, and Message is the message CDATA child, or an empty string when that child is
 * absent.
 */
namespace BackendLibrary.Backend.ExternalIntegration.SmsVerification
{
    using System;
    using Network.Responses;
    using Network.ResponseParser;

    public class SmsVerificationResponse : Response
    {

        public SmsVerificationResponse(string responseString) : base(responseString)
        {
        }

        public bool Accepted { get; set; }
        public string Message { get; set; }

        public override void Parse()
        {
            Accepted = Convert.ToBoolean(RootElement.GetAttributeValueTag("accepted"));
            Message = RootElement.Contains("message") ? RootElement.GetCData("message") : "";
        }
    }
}
