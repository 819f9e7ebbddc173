/*
 * Fetches server texts for internationalization, caches them, records their version in the model
 * and makes them the active I18N text source. The request is posted with three attempts when the
 * task is necessary and one otherwise. Applying the texts and scheduling a save both happen under
 * Model.Lock.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.CacheFolder;
using BackendLibrary.TextsFolder;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.TasksFolder
{
    public class GetI18NTask : Task
    {
        /// <summary>
        /// The default is not necessary, which means a single attempt.
        /// </summary>
        public GetI18NTask(bool isNecessaryTask=false) : base("GetI18NTask",isNecessaryTask) {}

        public override void ExecuteTask()
        {
            GetI18NRequest getServerTextsRequest = new GetI18NRequest();

            string request = getServerTextsRequest.GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(request))
            {
                throw new LpEmptyRequestException();
            }
            else
            {
                int maxNumberOfRetryingRequest = IsNecessaryTask ? 3 : 1;
                string response = ServerRequester.SendPostRequest(request, "get-i18n", maxNumberOfRetryingRequest).Result;

                if (string.IsNullOrWhiteSpace(response))
                {
                    throw new LpNoResponseException();
                }
                else
                {
                    GetI18NResponse gsr=new GetI18NResponse( response);
                    // The save is scheduled inside the lock, after the texts and version have been
                    // applied.
                    lock (Model.Lock)
                    {
                        ApplyResponseToModel(gsr);
                        Engine.ScheduleSaveModelImmediately();
                    }
                }
            }
        }

        private void ApplyResponseToModel(GetI18NResponse response)
        {
            ServerTexts serverTexts = response.ServerTexts;
            // The texts are written to TextsCache and the version is recorded before I18N switches
            // source. If SaveTexts throws, the model and the active texts keep their old values.
            TextsCache.SaveTexts(serverTexts);
            Engine.Instance.Model.TextsVersion = serverTexts.Version;
            I18N.SetTextSource(serverTexts);
        }
    }
}
