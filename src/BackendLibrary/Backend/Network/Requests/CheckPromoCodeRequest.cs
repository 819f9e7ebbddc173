using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.Network.Requests
{
    public class CheckPromoCodeRequest : Request
    {
        public CheckPromoCodeRequest() : base("check-promo-code") { }

        public override void Generate()
        {
            GenerateOneAttributeRequest("user-entered-promo-code", Engine.Instance.Model.EnteredPromoCode);
        }
    }
}
