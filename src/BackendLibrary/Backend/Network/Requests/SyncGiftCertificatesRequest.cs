/*
 * Builds the sync-gift-certificates request, which carries only the gift certificate version held
 * in the engine's model as its version attribute.
 */
using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.Network.Requests
{
    /// <summary>
    /// &lt;request type="sync-gift-certificates" protocol-version="9" client-id=".." version="{known version}"/&gt;
    /// </summary>
    public class SyncGiftCertificatesRequest : Request
    {
        public SyncGiftCertificatesRequest() : base("sync-gift-certificates")
        {
        }

        public override void Generate()
        {
            StartRequest();
            Writer.WriteAttributeString("version", Engine.Instance.Model.GiftCertificateVersion.ToString());
            EndRequest();
        }
    }
}
