/*
 * Downloads the available languages, stores them in the model, and then either restores the saved
 * language or asks the user to pick one. The request is posted with three attempts when the task
 * is necessary and one otherwise. The task stops quietly if the thread is unavailable once the
 * reply is back. The model is updated under Model.Lock, then a save is scheduled, and then the
 * optional continuation runs.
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
using BackendLibrary.CacheFolder;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.TasksFolder
{
    public class DownloadAvailableLanguagesTask:Task
    {

        /// <summary>
        /// Runs only when the reply was non-empty and has been applied; it is skipped when the
        /// action is null.
        /// </summary>
        private readonly Action _continuationAction;
        public DownloadAvailableLanguagesTask(bool isNecessaryTask=true, Action continuationAction=null) : base("DownloadAvailableLanguagesTask", isNecessaryTask)
        {
            _continuationAction = continuationAction;
        }

        public override void ExecuteTask()
        {
            GetLanguagesRequest getLanguagesRequest=new GetLanguagesRequest();
            string request = getLanguagesRequest.GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(request))
            {
                throw new LpEmptyRequestException();
            }
            else
            {
                int maxNumberOfRetryingRequest = IsNecessaryTask ? 3 : 1;
                string response = ServerRequester.SendPostRequest(request, "get-languages", maxNumberOfRetryingRequest).Result;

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
                    GetLanguagesResponse glr=new GetLanguagesResponse( response);
                    lock (Model.Lock)
                    {
                        ApplyResponseToModel(glr);
                    }
                    // The save is scheduled after the lock is released but before the
                    // continuation, so the new language list is queued for saving first.
                    Engine.ScheduleSaveModelImmediately();
                    if (_continuationAction != null)
                    {
                        _continuationAction();
                    }
                }
            }
        }

        private void ApplyResponseToModel(GetLanguagesResponse response)
        {
            // The list and prompt text are replaced before selection, so both the restore path and
            // the prompt use the fresh data.
            Engine.Instance.Model.Languages = response.Languages;
            Engine.Instance.Model.TextToAskLanguage = response.TextToAskLanguage;
            
            // A saved id other than 0 is copied into the model and reported. A value of 0 means
            // none was saved.
            if (Engine.Instance.PersistenceFields.SelectedLanguageId != 0)
            {
                Engine.Instance.Model.SelectedLanguageId = Engine.Instance.PersistenceFields.SelectedLanguageId;
                LpBackend.Instance.OnSelectedOnSelectLanguageMessage(Engine.Instance.PersistenceFields.SelectedLanguageId);
            }
            else
            {
                // There is no single-entry shortcut here: the user is asked even when only one
                // language is returned. The callback exits the application.
                ApplicationMessage.CreateSelectLanguageMessage(response.TextToAskLanguage, response.Languages, I18N.CONTINUE, "", () => LpBackend.Instance.Frontend.ExitApplication());
            }
        }
    }
}
