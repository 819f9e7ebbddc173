namespace BackendLibrary.Backend.Network.Requests
{
    public class ConfirmPhoneRequest : Request
    {
        private readonly string _code;

        public ConfirmPhoneRequest(string code) : base("confirm-phone")
        {
            this._code = code;
        }

        public override void Generate()
        {
            GenerateOneAttributeRequest("user-entered-confirmation-code", _code);
        }
    }
}
