/*
 * Downloads the list of cities and districts, stores it in the model, and then either restores a
 * saved selection, selects the only option, or asks the user to choose. It has two modes: the old
 * multicity mode chooses among Cities, and the newer one chooses among Districts. In the newer
 * mode, an empty district list drops back to the normal first-launch tasks. The request uses the
 * same retry and thread-availability rules as the other setup tasks. The optional continuation
 * runs after the model is updated.
 */
using System;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.TasksFolder
{
    public class DownloadAvailableCitiesTask:Task
    {

        /// <summary>
        /// Runs after ApplyResponseToModel returns, including after its early return for an empty
        /// district list. It runs only when the action is not null.
        /// </summary>
        private readonly Action _continuationAction;
        /// <summary>
        /// By default the task is necessary, which gives three attempts, and has no continuation.
        /// </summary>
        public DownloadAvailableCitiesTask(bool isNecessaryTask=true, Action continuationAction=null) : base("DownloadAvailableCitiesTask", isNecessaryTask)
        {
            _continuationAction = continuationAction;
        }

        public override void ExecuteTask()
        {
            GetCitiesRequest getCitiesRequest=new GetCitiesRequest();
            string request = getCitiesRequest.GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(request))
            {
                throw new LpEmptyRequestException();
            }
            else
            {
                int maxNumberOfRetryingRequest = IsNecessaryTask ? 3 : 1;
                string response = ServerRequester.SendPostRequest(request, "get-cities", maxNumberOfRetryingRequest).Result;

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
                    GetCitiesResponse gcr=new GetCitiesResponse( response);
                    // The model is written and the selection logic runs under Model.Lock, so
                    // selection callbacks and message creation also run while the lock is held.
                    lock (Model.Lock)
                    {
                        ApplyResponseToModel(gcr);
                    }
                    if (_continuationAction != null)
                    {
                        _continuationAction();
                    }
                }
            }
        }

        private void ApplyResponseToModel(GetCitiesResponse response)
        {
            // The three lists are replaced from the reply before any selection is made, so the
            // selection code reads the new data.
            Engine.Instance.Model.TextToAskCity = response.TextToAskCity;
            Engine.Instance.Model.Cities = response.Cities;
            Engine.Instance.Model.Districts = response.Districts;
 
            // This applies only in the newer multicity mode. With zero districts, it logs an
            // error, schedules the first-launch necessary tasks and skips city selection entirely.
            // The old mode never takes this path.
            if (Engine.Instance.Model.Districts.Count == 0 && !Engine.Instance.IsOldMulticityFeature)
            {
                LpLogger.LOG_E("Multicity enabled, but districts list is empty. Continue loading like multicity is turned off.");
                Engine.ScheduleFirstLaunchNecessaryTasks();
                return;
            }

            // A saved id other than 0 wins over the reply, and 0 means no city was saved. For
            // example, a saved id of 7 sets SelectedCityId to 7 and reports 7, with no prompt
            // shown.
            if (Engine.Instance.PersistenceFields.SelectedCityId != 0)
            {
                Engine.Instance.Model.SelectedCityId = Engine.Instance.PersistenceFields.SelectedCityId;
                LpBackend.Instance.OnSelectedOnSelectCityMessage(Engine.Instance.PersistenceFields.SelectedCityId);
            }
            else
            {
                // In both modes a single entry is selected without asking. For example, one city
                // in the reply reports Cities[0].Id at once, while a count of 0 or 2 or more falls
                // through to the message.
                if (Engine.Instance.IsOldMulticityFeature)
                {
                    if (response.Cities.Count == 1)
                    {
                        LpBackend.Instance.OnSelectedOnSelectCityMessage(response.Cities[0].Id);
                    }
                    else
                    {
                        // The selection message is given the server's prompt text, the list and a
                        // callback that exits the application.
                        ApplicationMessage.CreateOldSelectCityMessage(response.TextToAskCity, response.Cities, I18N.CONTINUE, "", () => LpBackend.Instance.Frontend.ExitApplication());
                    }
                }
                else
                {
                    // In the newer mode, the choice is made among Districts, and a district's Id
                    // is passed to the same selection handler that cities use.
                    if (response.Districts.Count == 1)
                    {
                        LpBackend.Instance.OnSelectedOnSelectCityMessage(response.Districts[0].Id);
                    }
                    else
                    {
                        ApplicationMessage.CreateSelectCityMessage(response.TextToAskCity, response.Districts, "", () => LpBackend.Instance.Frontend.ExitApplication());
                    }
                }
            }
        }
    }
}
