/*
 * Reads a generated invite-friend promo code and its expiry time from a single nested element.
 */
using System;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// &lt;response type="generate-invite-friend-promo-code"&gt;&lt;invite-friend-promo-code code="123456"
    /// expiration-timestamp="{ms}"/&gt;&lt;/response&gt;
    /// </summary>
    public class GenerateInviteFriendPromoCodeResponse : Response
    {
        public int Code { get; private set; }
        public long ExpirationTimestamp { get; private set; }

        public GenerateInviteFriendPromoCodeResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            var element = RootElement.GetElement("invite-friend-promo-code");
            // Code is held as an int, so a code written with leading zeros, such as 012345, comes
            // out as 12345.
            Code = Convert.ToInt32(element.GetAttributeValue("code"));
            // Int64 is needed because a millisecond timestamp passes Int32's maximum of
            // 2,147,483,647 within about 25 days of its epoch.
            ExpirationTimestamp = Convert.ToInt64(element.GetAttributeValue("expiration-timestamp"));
        }
    }
}
