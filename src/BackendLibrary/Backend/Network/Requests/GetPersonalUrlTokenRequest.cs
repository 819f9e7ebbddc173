namespace BackendLibrary.Backend.Network.Requests
{
    public class GetPersonalUrlTokenRequest : Request
    {
        private readonly string _tokenType;

        public GetPersonalUrlTokenRequest(string tokenType) : base("get-personal-url-token")
        {
            this._tokenType = tokenType;
        }

        public override void Generate()
        {
            GenerateOneAttributeRequest("token-type", _tokenType);
        }
    }
}
