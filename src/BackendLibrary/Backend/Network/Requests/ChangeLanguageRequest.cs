using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.Network.Requests
{
    public class ChangeLanguageRequest : Request
    {
        public ChangeLanguageRequest() : base("change-language") { }

        public override void Generate()
        {
            GenerateOneAttributeRequest("chosen-language-id", Engine.Instance.Model.SelectedLanguageId);
        }
    }
}
