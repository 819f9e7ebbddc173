/*
 * Reports entry into a geofence zone to the server, using the URL and client id held by the
 * geofencing module. If the server sends a disable-geofencing element, the task stores its
 * until-timestamp and saves the module to the cache. The module is loaded from the cache when the
 * engine has none. Nothing is sent when the module is missing or geofences are disabled. Failures
 * are logged and sent as a fail event to the analytics tracker.
 */
using System;
using System.IO;
using System.Xml.Linq;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.CacheFolder;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.TasksFolder
{
    public class GeofenceTriggeredTask : Task
    {
        private readonly string _geofenceZoneId;

        public GeofenceTriggeredTask(string geofenceZoneId) : base("GeofenceTriggeredTask")
        {
            _geofenceZoneId = geofenceZoneId;
        }

        public override void ExecuteTask()
        {
            // DoGeofenceActions is async void, so ExecuteTask returns at its first incomplete
            // await, before the server replies. Errors are handled inside that method, not by the
            // caller.
            DoGeofenceActions();
        }

        public async void DoGeofenceActions()
        {
            try
            {
                // The module is loaded lazily from GeofencingCache. If it is still null
                // afterwards, the task returns without logging or sending any analytics event.
                if (Engine.GeofencingModule == null)
                {
                    Engine.GeofencingModule = GeofencingCache.Load();
                }
                if (Engine.GeofencingModule == null)
                {
                    return;
                }
                if (Engine.GeofencingModule.AreGeofencesEnabled() == false)
                {
                    LpLogger.LOG_I("Cant send geofence to server because of disable flag. GeozoneId: " + _geofenceZoneId);
                    return;
                }
                // The URL and client id come from the geofencing module, not from the main model.
                string requestUrl = Engine.GeofencingModule.SavedServerUrl;
                string requestStr = "geofence-triggered";
                string clientId = Engine.GeofencingModule.ClientId;
                long currentClientTimestampAsMills = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
                string request = $"<request protocol-version=\"9\" type=\"{requestStr}\" client-id=\"{clientId}\" current-client-timestamp=\"{currentClientTimestampAsMills}\" geofence-id=\"{_geofenceZoneId}\"/>";

                // A single attempt, sent to the module's saved URL.
                string response = await ServerRequester.SendPostRequest(request, requestStr, 1, requestUrl, true);
                // A null or blank reply ends the task silently, with neither the success event nor
                // the fail event.
                if (!string.IsNullOrWhiteSpace(response))
                {
                    XDocument doc = XDocument.Load(new StringReader(response));
                    // The until-timestamp is parsed with Convert.ToInt64. A missing attribute or a
                    // non-numeric value throws and lands in the catch block.
                    if (doc.Root != null && doc.Root.Contains("disable-geofencing"))
                    {
                        long disableUntil = Convert.ToInt64(doc.Root.Element("disable-geofencing").Attribute("until-timestamp").Value);
                        Engine.GeofencingModule.DisableTimestamp = disableUntil;
                        GeofencingCache.Save(Engine.GeofencingModule);
                    }
                    // The success event is sent for any non-empty reply that parses, whether or
                    // not it disabled geofencing.
                    LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent("GEOFENCING", "SEND_ZONE_SUCCESS", _geofenceZoneId);
                }
            }
            catch (Exception ex)
            {
                // The catch covers loading, the request, XML parsing and the timestamp conversion.
                // Each failure logs a warning and sends the fail event.
                LpLogger.LOG_W("We were in geozone: " + _geofenceZoneId + " but we cant do our functions", ex);
                LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent("GEOFENCING", "SEND_ZONE_FAIL", _geofenceZoneId);
            }
        }
    }
}
