/*
 * Reads the payment token from the token element, laid out as a value tag, through
 * GetAttributeValueTag.
 */
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// &lt;response type="get-best2pay-token"&gt;&lt;token value="..."/&gt;&lt;/response&gt;
    /// </summary>
    public class GetBest2PayTokenResponse : Response
    {
        public string Token { get; private set; }

        public GetBest2PayTokenResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            // The helper's result is stored unchanged, with no default, unlike the prefixes in
            // GetPartnerInfoResponse.
            Token = RootElement.GetAttributeValueTag("token");
        }
    }
}
