using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.Network.Requests
{
    public class ChangeCityRequest : Request
    {
        public ChangeCityRequest() : base("change-city") { }

        public override void Generate()
        {
            if (Engine.Instance.IsOldMulticityFeature)
                GenerateOneAttributeRequest("chosen-city-id", Engine.Instance.Model.SelectedCityId);
            else
                GenerateOneAttributeRequest("chosen-district-id", Engine.Instance.Model.SelectedCityId);
        }
    }
}
