using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.Network.Requests
{
    public class GenerateInviteFriendPromoCodeRequest : Request
    {
        public GenerateInviteFriendPromoCodeRequest() : base("generate-invite-friend-promo-code") { }

        public override void Generate()
        {
            GenerateEmptyRequest();
        }
    }
}
