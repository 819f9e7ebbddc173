namespace BackendLibrary.Backend.Network.Requests
{
    public class GetI18NRequest : Request
    {
        public GetI18NRequest() : base("get-i18n") { }

        public override void Generate()
        {
            GenerateEmptyRequest();
        }
    }
}
