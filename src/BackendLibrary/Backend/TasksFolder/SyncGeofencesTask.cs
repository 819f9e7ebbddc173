/*
 * Fetches the current geofence zones from "sync-geofences" and installs them. A new
 * GeofencingModule is created for the returned version and filled with the zones. The version is
 * recorded in the model, the module is stamped with the current client id and saved to
 * GeofencingCache, and the frontend is then told to refresh its zones. An empty request or reply
 * throws before the existing module is replaced.
 */
using System;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.LogFolder;
using BackendLibrary.CacheFolder;
using BackendLibrary.Backend.ModelFolder.Geofencing;

namespace BackendLibrary.Backend.TasksFolder
{
	public class SyncGeofencesTask : Task
	{
		public SyncGeofencesTask() : base("SyncGeofencesTask", false) {
		}

		public override void ExecuteTask() {
			// Build request.
			var syncGeofencesRequest = new SyncGeofencesRequest();
			
			string postData = syncGeofencesRequest.GenerateRequestAndCatchExceptions();
			if(string.IsNullOrWhiteSpace(postData)) {
				throw new LpEmptyRequestException(); // Exception message will be processed on main thread.
			}
			
			// Send request.
			string body = ServerRequester.SendPostRequest(postData, "sync-geofences").Result;
			if(string.IsNullOrWhiteSpace(body)) {
				throw new LpNoResponseException(); // Exception message will be processed on main thread.
			}
			
			// Parse response.
			var response = new SyncGeofencesResponse(body);
			// The old module is replaced outright, not merged, so zones missing from the reply
			// disappear.
			Engine.GeofencingModule = new GeofencingModule(response.Version);
			Engine.Instance.Model.GeofenceVersion = response.Version;
			Engine.GeofencingModule.GeofenceZones = response.GeofenceZones;

			LpLogger.LOG_I("Geozones were updated. Count: " + Engine.GeofencingModule.GeofenceZones.Count);

			// The client id is set on the module before it is cached, so the saved copy carries
			// it.
			Engine.GeofencingModule.SavedClientId = Engine.Instance.Model.ClientId;
			GeofencingCache.Save(Engine.GeofencingModule);

			// The frontend is notified only after the cache save has been called.
			LpBackend.Instance.Frontend.UpdateGeofenceZones();
		}
	}
}
