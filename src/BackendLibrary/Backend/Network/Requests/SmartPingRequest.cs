using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.Network.Requests
{
    /// <summary>
    /// The query of the GET ping, appended to Server.UrlGet:
    /// ?protocol-version=9&amp;client-id={client id}&amp;nocache={device ms}. The server answers "true" (the client is known)
    /// or "false".
    /// </summary>
    public class SmartPingRequest : Request
    {
        public SmartPingRequest() : base("smart-ping")
        {
        }

        public override void Generate()
        {
            var model = Engine.Instance.Model;
            var clientId = model != null && model.ClientId != null ? model.ClientId : "";
            GenerateGetRequest("?protocol-version=" + ProtocolVersion
                               + "&client-id=" + System.Uri.EscapeDataString(clientId)
                               + "&nocache=" + LpDateTime.DateTimeTotalMillis(LpDateTime.Now));
        }
    }
}
