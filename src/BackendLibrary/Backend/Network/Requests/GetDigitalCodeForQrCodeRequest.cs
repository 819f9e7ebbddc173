namespace BackendLibrary.Backend.Network.Requests
{
    public class GetDigitalCodeForQrCodeRequest : Request
    {
        private readonly string _qrCode;

        public GetDigitalCodeForQrCodeRequest(string qrCode) : base("get-digital-code-for-qrcode")
        {
            this._qrCode = qrCode;
        }

        public override void Generate()
        {
            GenerateOneAttributeRequest("qrcode", _qrCode);
        }
    }
}
