/*
 * Builds the sync-geofences request, which carries only the geofence version held in the engine's
 * model as its version attribute.
 */
using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.Network.Requests
{
    /// <summary>
    /// &lt;request type="sync-geofences" protocol-version="9" client-id=".." version="{known version}"/&gt;
    /// </summary>
    public class SyncGeofencesRequest : Request
    {
        public SyncGeofencesRequest() : base("sync-geofences")
        {
        }

        public override void Generate()
        {
            StartRequest();
            Writer.WriteAttributeString("version", Engine.Instance.Model.GeofenceVersion.ToString());
            EndRequest();
        }
    }
}
