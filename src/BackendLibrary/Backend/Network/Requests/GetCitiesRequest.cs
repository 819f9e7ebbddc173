namespace BackendLibrary.Backend.Network.Requests
{
    public class GetCitiesRequest : Request
    {
        public GetCitiesRequest() : base("get-cities")  { }

        public override void Generate()
        {
            GenerateEmptyRequest();
        }
    }
}
