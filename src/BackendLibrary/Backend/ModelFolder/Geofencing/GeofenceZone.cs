using Newtonsoft.Json;

namespace BackendLibrary.Backend.ModelFolder.Geofencing
{
    /// <summary>
    /// A circular partner zone; entering it is reported to the server.
    /// </summary>
    public class GeofenceZone
    {
        [JsonProperty]
        public string Id { get; private set; }

        [JsonProperty]
        public double Latitude { get; private set; }

        [JsonProperty]
        public double Longitude { get; private set; }

        /// <summary>
        /// Radius in metres.
        /// </summary>
        [JsonProperty]
        public float Radius { get; private set; }

        [JsonConstructor]
        public GeofenceZone(string id, double latitude, double longitude, float radius)
        {
            Id = id;
            Latitude = latitude;
            Longitude = longitude;
            Radius = radius;
        }
    }
}
