/*
 * Sends a change-city request to the server and stores the public id and client id it returns in
 * the shared model. ExecuteTask builds the request and posts it, making up to three attempts when
 * the task is necessary and one otherwise. It blocks until the reply arrives, then stops quietly
 * if the dispatcher reports that the thread is no longer available. The model is written under
 * Model.Lock. After that, runs that are not necessary notify the info-screen handler, and every
 * completed run hides the loading indicator.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.CacheFolder;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.TasksFolder
{
    public class ChangeCityTask : Task
    {

        public ChangeCityTask(bool isNecessaryTask) : base("ChangeCityTask", isNecessaryTask) {}

        public override void ExecuteTask()
        {
            ChangeCityRequest changeCityRequest = new ChangeCityRequest();
            // A request that is null, empty or only whitespace counts as a failure and is thrown,
            // not sent.
            string request = changeCityRequest.GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(request))
            {
                throw new LpEmptyRequestException();
            }
            else
            {
                int maxNumberOfRetryingRequest = IsNecessaryTask ? 3 : 1;
                // .Result blocks this worker thread until the post and its retries finish.
                string response = ServerRequester.SendPostRequest(request, "change-city", maxNumberOfRetryingRequest).Result;

                // This check comes after the blocking call, so a reply that arrives once the
                // thread is unavailable ends the task. It neither throws, touches the model nor
                // hides the indicator.
                if (!TaskDispatcher.Instance().IsThreadAvailable())
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(response))
                {
                    throw new LpNoResponseException();
                }
                else
                {
                    ChangeCityResponse ccr = new ChangeCityResponse(response);
                    lock (Model.Lock)
                    {
                        ApplyResponseToModel(ccr);
                    }

                    // Only non-necessary runs report to the info-screen handler; necessary runs
                    // skip that callback.
                    if (!IsNecessaryTask)
                    {
                        FailEventsHandler.OnChangeCityOnInfoScreen();
                    }
                    LpBackend.Instance.Frontend.HideLoadingIndicator();
                }
            }
        }

        /// <summary>
        /// The caller holds Model.Lock. Both ids are replaced first, then ModelCache.SaveClientId
        /// is called, so the save follows the new assignment.
        /// </summary>
        private void ApplyResponseToModel(ChangeCityResponse response)
        {
            Engine.Instance.Model.PublicId = response.PublicId;
            Engine.Instance.Model.ClientId = response.ClientId;
            ModelCache.SaveClientId();
        }
    }
}
