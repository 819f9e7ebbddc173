namespace BackendLibrary.Backend.Network.Requests
{
    public class GetPartnerInfoRequest : Request
    {
        public GetPartnerInfoRequest() : base("get-partner-info") { }

        public override void Generate()
        {
            GenerateEmptyRequest();
        }
    }
}
