/*
 * Asks the server to check a promo code and, from the result string, chooses how the flow
 * continues. The result decides which caller-supplied action runs and whether the user is shown a
 * message. Any exception in building, sending, parsing or applying is caught in one place and
 * turns into the fail continuation, if one was given. An "accepted" or "rejected" result stops
 * future promo-code prompts and schedules a save. An accepted result also queues an image reload
 * that ends in the accepted continuation. A "retry" result only shows a wrong-code message.
 */
using System;
using System.Collections.Generic;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Utils;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.CacheFolder;

namespace BackendLibrary.Backend.TasksFolder
{
    public class CheckPromoCodeTask : Task
    {
        /// <summary>
        /// This action is handed on to the image-loading task, so it runs after the images reload,
        /// not directly from this class.
        /// </summary>
        private readonly Action _acceptedContinuationAction;
        /// <summary>
        /// Called from the OK callback of the rejection message, so it runs after the user
        /// dismisses that message.
        /// </summary>
        private readonly Action _rejectedContinuationAction;
        /// <summary>
        /// Invoked only from the catch block, and only when it is not null.
        /// </summary>
        private readonly Action _failContinuationAction;

        public CheckPromoCodeTask(bool isNecessaryTask, Action acceptedContinuationAction, Action rejectedContinuationAction, Action failContinuationAction)
            : base("CheckPromoCodeTask", isNecessaryTask)
        {
            _acceptedContinuationAction = acceptedContinuationAction;
            _rejectedContinuationAction = rejectedContinuationAction;
            _failContinuationAction = failContinuationAction;
        }

        public override void ExecuteTask()
        {
            // The whole request path sits inside this try, so an empty request, an empty reply and
            // a parsing failure all end in the fail continuation instead of propagating.
            try
            {
                CheckPromoCodeRequest checkPromoCodeRequest = new CheckPromoCodeRequest();
                string request = checkPromoCodeRequest.GenerateRequestAndCatchExceptions();
                if (string.IsNullOrWhiteSpace(request))
                {
                    throw new LpEmptyRequestException();
                }
                int maxNumberOfRetryingRequest = IsNecessaryTask ? 3 : 1;
                string response = ServerRequester.SendPostRequest(request, "check-promo-code", maxNumberOfRetryingRequest).Result;
                if (string.IsNullOrWhiteSpace(response))
                {
                    throw new LpNoResponseException();
                }
                else
                {
                    CheckPromoCodeResponse cpc = new CheckPromoCodeResponse(response);
                    lock (Model.Lock)
                    {
                        ApplyResponseToModel(cpc);
                    }
                }
            }
            catch
            {
                // A bare catch: exceptions from ApplyResponseToModel, including those from queuing
                // tasks or creating messages, land here as well.
                if (_failContinuationAction != null)
                {
                    _failContinuationAction();
                }
            }
        }

        private void ApplyResponseToModel(CheckPromoCodeResponse response)
        {
            // PhoneConfirmation is copied for every result, even one that matches no case below.
            Engine.Instance.Model.PhoneConfirmation = response.PhoneConfirmation;
            // A result string other than the three handled here changes only PhoneConfirmation. No
            // action runs, no message appears and the indicator is left as it was.
            switch (response.Result)
            {
                case "accepted":
                    {
                        // The flag is set on the model instance and on the static Engine field,
                        // then an immediate save is scheduled, so both the in-memory state and the
                        // stored state stop the prompt.
                        Engine.Instance.Model.DoNotAskUserAboutPromoCodeAnymore = true;
                        Engine.DoNotAskUserAboutPromoCodeAnymore = true;
                        Engine.ScheduleSaveModelImmediately();

                        List<Task> tasksToExecuteAfterLoadImages = new List<Task>(2);

                        // This SyncTask is not necessary. Its async continuation creates a
                        // necessary LoadImagesOnLoadingScreenTask that carries the accepted
                        // continuation, and awaits it, so the accepted action runs only after that
                        // loading task does.
                        tasksToExecuteAfterLoadImages.Add(new SyncTask(isNecessaryTask: false, continuationAction: async () =>
                        {
                            LoadImagesOnLoadingScreenTask loadingTask = new LoadImagesOnLoadingScreenTask(true, _acceptedContinuationAction);
                            await loadingTask.DoTaskAndCatchExceptions();
                        }));

                        // Added as high priority, so it is dispatched ahead of ordinary queued
                        // tasks.
                        TaskDispatcher.Instance().AddHighPriorityListOfTasks(tasksToExecuteAfterLoadImages);
                        break;
                    }
                case "rejected":
                    {
                        Engine.Instance.Model.DoNotAskUserAboutPromoCodeAnymore = true;
                        Engine.DoNotAskUserAboutPromoCodeAnymore = true;
                        Engine.ScheduleSaveModelImmediately();

                        // The indicator is hidden before the OK message is created, so the spinner
                        // does not sit over the message.
                        LpBackend.Instance.Frontend.HideLoadingIndicator();
                        ApplicationMessage.CreateOkMessage(MessageLogicType.CheckPromoCodeRejected, response.ResultText,
                            delegate
                            {
                                _rejectedContinuationAction();
                            }
                        );
                        break;
                    }

                // On "retry" the do-not-ask flags are left alone, so the user can be prompted
                // again. Neither the accepted nor the rejected action runs.
                case "retry":
                    {
                        LpBackend.Instance.Frontend.HideLoadingIndicator();
                        ApplicationMessage.CreateWrongPromoCodeMessage(response.ResultText);
                        break;
                    }
            }
        }
    }
}
