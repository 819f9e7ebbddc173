/*
 * Builds the sync-menu request, which sends the known menu version so that the reply can be based
 * on what the client already has.
 */
using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.Network.Requests
{
    /// <summary>
    /// &lt;request type="sync-menu" protocol-version="9" client-id=".." version="{known menu version}"/&gt;
    /// </summary>
    public class SyncMenuRequest : Request
    {
        public SyncMenuRequest() : base("sync-menu")
        {
        }

        public override void Generate()
        {
            var menu = Engine.Instance.Model.Menu;
            StartRequest();
            // A null menu is reported as version "0".
            Writer.WriteAttributeString("version", menu != null ? menu.Version.ToString() : "0");
            EndRequest();
        }
    }
}
