using System.Collections.Generic;
using BackendLibrary.Backend.EngineFolder;
using Newtonsoft.Json;

namespace BackendLibrary.Backend.ModelFolder.Geofencing
{
    /// <summary>
    /// The downloaded geofence zones with what is needed to report a zone hit while the app is not
    /// loaded: the server address and client id they were fetched with, and the server's pause.
    /// </summary>
    public class GeofencingModule
    {
        [JsonProperty]
        public long Version { get; private set; }

        public List<GeofenceZone> GeofenceZones { get; set; }

        /// <summary>
        /// Address of the loyalty server the zones came from; zone hits are posted there.
        /// </summary>
        [JsonProperty]
        public string SavedServerUrl { get; private set; }

        public string SavedClientId { get; set; }

        public string ClientId
        {
            get { return SavedClientId; }
        }

        /// <summary>
        /// Zone hits are not reported before this server timestamp (ms).
        /// </summary>
        public long DisableTimestamp { get; set; }

        public GeofencingModule(long version)
        {
            Version = version;
            GeofenceZones = new List<GeofenceZone>();
            if (Engine.Instance != null && Engine.Instance.PersistenceFields != null)
            {
                SavedServerUrl = Server.GetServerByUrl(Engine.Instance.PersistenceFields.ServerUrl).UrlPost;
            }
        }

        public bool AreGeofencesEnabled()
        {
            return LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow) >= DisableTimestamp;
        }
    }
}
