namespace BackendLibrary.Backend.Network.Requests
{
    public class PhoneConfirmationSmsCodeRequest : Request
    {
        private readonly string _phone;

        public PhoneConfirmationSmsCodeRequest(string phone) : base("request-phone-confirmation-sms-code")
        {
            _phone = phone;
        }

        public override void Generate()
        {
            GenerateOneAttributeRequest("phone", _phone);
        }
    }
}
