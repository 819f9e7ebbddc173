/*
 * Reads the digital code for a QR code from the code element's value tag.
 */
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// &lt;response type="get-digital-code-for-qrcode"&gt;&lt;code value="12345678"/&gt;&lt;/response&gt;
    /// </summary>
    public class GetDigitalCodeForQrCodeResponse : Response
    {
        /// <summary>
        /// Kept as text, so leading zeros, as in 01234567, survive, unlike the numeric code in
        /// GenerateInviteFriendPromoCodeResponse.
        /// </summary>
        public string Code { get; private set; }

        public GetDigitalCodeForQrCodeResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            Code = RootElement.GetAttributeValueTag("code");
        }
    }
}
