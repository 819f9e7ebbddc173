namespace BackendLibrary.Backend.Network.Requests
{
    using EngineFolder;
    public class GetLanguagesRequest : Request
    {
        public GetLanguagesRequest() : base("get-languages") { }

        public override void Generate()
        {
            int lang = Engine.Instance.PersistenceFields.SelectedLanguageId == 0 ? LpBackend.Instance.PlatformConfiguration.DefaultLanguageId : Engine.Instance.PersistenceFields.SelectedLanguageId;
            //защита от последующих дефолтных значений от сервера
            GenerateOneAttributeRequest("default-language-id", lang);
        }
    }
}
