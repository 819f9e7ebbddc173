/*
 * Models the change-language acknowledgement, which carries no data, so Parse reads nothing and
 * receiving the reply is the whole result.
 */
namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// &lt;response type="change-language"/&gt;: an acknowledgement.
    /// </summary>
    public class ChangeLanguageResponse : Response
    {
        public ChangeLanguageResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
        }
    }
}
