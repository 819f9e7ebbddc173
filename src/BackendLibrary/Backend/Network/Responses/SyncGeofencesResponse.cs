/*
 * Reads the set of geofence zones together with the version of that set. Parse rebuilds
 * GeofenceZones from scratch on every call, keeping document order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BackendLibrary.Backend.ModelFolder.Geofencing;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// &lt;response type="sync-geofences" version="{long}"&gt;&lt;geofences&gt;&lt;geofence id="z1" latitude="55.75"
    /// longitude="37.61" radius="150"/&gt;*&lt;/geofences&gt;&lt;/response&gt; (decimals with '.', radius in metres).
    /// </summary>
    public class SyncGeofencesResponse : Response
    {
        public long Version { get; private set; }
        public List<GeofenceZone> GeofenceZones { get; private set; }

        public SyncGeofencesResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            // Null version text gives 0; non-numeric text throws and fails the reply.
            Version = Convert.ToInt64(RootElement.GetAttributeValue("version"));
            GeofenceZones = new List<GeofenceZone>();
            foreach (var zone in RootElement.GetElementsList("geofences", "geofence"))
            {
                // Zone ids stay strings such as "z1". Latitude and longitude are doubles and the
                // radius is a float, all read with InvariantCulture, so "150.5" means 150.5
                // whatever the device culture. No zone has its own try, so one bad number fails
                // the whole reply.
                GeofenceZones.Add(new GeofenceZone(zone.GetAttributeValue("id"),
                    Convert.ToDouble(zone.GetAttributeValue("latitude"), CultureInfo.InvariantCulture),
                    Convert.ToDouble(zone.GetAttributeValue("longitude"), CultureInfo.InvariantCulture),
                    Convert.ToSingle(zone.GetAttributeValue("radius"), CultureInfo.InvariantCulture)));
            }
        }
    }
}
