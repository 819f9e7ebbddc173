/*
 * Fetches gift certificates from "sync-gift-certificates" and replaces the model's certificate
 * data with the reply. ExecuteTask builds and posts the request and parses the reply outside any
 * lock. It then takes Model.Lock to delete old certificate images from ImagesCache, write the new
 * version, images and items, and schedule an immediate model save. An empty request or reply
 * throws before any cached image is deleted or any model field changes.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.CacheFolder;

namespace BackendLibrary.Backend.TasksFolder
{
    public class SyncGiftCertificatesTask : Task
    {
        // ================================================================================================
        // ====================================================================================== Init
        // ================================================================================================

        public SyncGiftCertificatesTask (bool isNecessaryTask = false) : base("SyncGiftCertificatesTask", isNecessaryTask) {
        }
        
        
        // ================================================================================================
        // ====================================================================================== Methods
        // ================================================================================================
        
        public override void ExecuteTask() {
            // Build request.
            var syncCertificatesRequest = new SyncGiftCertificatesRequest();
            
            string postData = syncCertificatesRequest.GenerateRequestAndCatchExceptions();
            if(string.IsNullOrWhiteSpace(postData)) {
                throw new LpEmptyRequestException(); // Exception message will be processed on main thread.
            }
            
            // Send request.
            string body = ServerRequester.SendPostRequest(postData, "sync-gift-certificates").Result;
            if (string.IsNullOrWhiteSpace(body)) {
                throw new LpNoResponseException(); // Exception message will be processed on main thread.
            }

            // Parse response.
            var response = new SyncGiftCertificatesResponse(body);
            
            // Deleting the images, applying the data and scheduling the save happen under one
            // lock, so other code that takes Model.Lock sees either the old data or the new data.
            lock(Model.Lock) {
                // Old images are removed before the new image list is assigned.
                ImagesCache.DeleteOldGiftCertificatesImages();
                ApplyResponseToModel(response);
                Engine.ScheduleSaveModelImmediately();
            }
        }
        
        /// <summary>
        /// All three fields are overwritten with the response values; nothing from the previous
        /// data is merged or kept.
        /// </summary>
        private void ApplyResponseToModel(SyncGiftCertificatesResponse response)
        {
            Engine.Instance.Model.GiftCertificateVersion = response.Version;
            Engine.Instance.Model.GiftCertificateImages = response.GiftCertificatesImages;
            Engine.Instance.Model.GiftCertificateItems = response.GiftCertificateItems;
        }
    }
}
