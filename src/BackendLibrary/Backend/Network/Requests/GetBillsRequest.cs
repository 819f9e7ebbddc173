/*
 * Builds the get-bills request for one card, whose only content is a single card-id attribute
 * written through the base request's one-attribute helper.
 */
namespace BackendLibrary.Backend.Network.Requests
{
    /// <summary>
    /// &lt;request type="get-bills" protocol-version="9" client-id=".." card-id="{bill-payment card id}"/&gt;
    /// </summary>
    public class GetBillsRequest : Request
    {
        /// <summary>
        /// Fixed at construction, so Generate writes the same card-id each time it runs.
        /// </summary>
        private readonly int _cardId;

        public GetBillsRequest(int cardId) : base("get-bills")
        {
            _cardId = cardId;
        }

        public override void Generate()
        {
            GenerateOneAttributeRequest("card-id", _cardId);
        }
    }
}
