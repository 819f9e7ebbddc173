/*
 * Posts a change-language request and waits for the reply, following the same retry and
 * thread-availability rules as the other setup tasks. The reply is parsed into a
 * ChangeLanguageResponse but nothing is read from it. Runs that are not necessary then notify the
 * info-screen handler, and the loading indicator is hidden.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.Backend.Utils;
using BackendLibrary.CacheFolder;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.TasksFolder
{
    public class ChangeLanguageTask : Task
    {

        public ChangeLanguageTask(bool isNecessaryTask) : base("ChangeLanguageTask",isNecessaryTask) {}

        public override void ExecuteTask()
        {
            ChangeLanguageRequest changeLanguageRequest = new ChangeLanguageRequest();
            string request = changeLanguageRequest.GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(request))
            {
                throw new LpEmptyRequestException();
            }
            else
            {
                // Three attempts when the task is necessary, one otherwise.
                int maxNumberOfRetryingRequest = IsNecessaryTask ? 3 : 1;
                string response = ServerRequester.SendPostRequest(request, "change-language", maxNumberOfRetryingRequest).Result;

                // If the thread is unavailable once the reply is back, the task returns without
                // throwing, parsing or hiding the indicator.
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
                    // The object is created and then discarded, so any effect of this step comes
                    // from the constructor itself.
                    new ChangeLanguageResponse(response);

                    // Only runs that are not necessary notify the info-screen handler.
                    if (!IsNecessaryTask)
                    {
                        FailEventsHandler.OnChangeLanguageOnInfoScreen();
                    }

                    LpBackend.Instance.Frontend.HideLoadingIndicator();
                }
            }
        }
    }
}
