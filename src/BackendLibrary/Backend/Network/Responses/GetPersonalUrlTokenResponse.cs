/*
 * Reads the personal URL token from a get-personal-url-token reply into Token; Parse does this
 * while the base constructor runs, so the token is available as soon as the object exists.
 */
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// &lt;response type="get-personal-url-token"&gt;&lt;token value="..."/&gt;&lt;/response&gt;
    /// </summary>
    public class GetPersonalUrlTokenResponse : Response
    {
        public string Token { get; private set; }

        public GetPersonalUrlTokenResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            Token = RootElement.GetAttributeValueTag("token");
        }
    }
}
