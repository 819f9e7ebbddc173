/*
 * Submits a filled form and reports the server's answer, and offers two ways to do it. ExecuteTask
 * runs as a task: errors from Send propagate to its caller, and a reply is shown to the user
 * through ApplyResponseToModel. SumbitForm runs Send on a thread-pool thread, logs any failure and
 * yields null. It never shows anything or schedules a sync, so the caller handles the reply.
 */
using System;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder.Forms;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Sends a filled native form (submit-form). Run as a task it shows the result; SumbitForm
    /// returns the reply (null on failure) to a caller that awaits it.
    /// </summary>
    public class SumbitFormTask : Task
    {
        private readonly Form _form;

        /// <summary>
        /// form.Id is read here, so a null form fails in the constructor.
        /// </summary>
        public SumbitFormTask(Form form) : base("SumbitFormTask " + form.Id)
        {
            _form = form;
        }

        public override void ExecuteTask()
        {
            var response = Send();
            ApplyResponseToModel(response);
        }

        public System.Threading.Tasks.Task<SubmitFormResponse> SumbitForm()
        {
            return System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    return Send();
                }
                catch (Exception e)
                {
                    LpLogger.LOG_W("Cannot submit form " + _form.Id, e);
                    return null;
                }
            });
        }

        private SubmitFormResponse Send()
        {
            var request = new SubmitFormRequest(_form).GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(request))
            {
                throw new LpEmptyRequestException();
            }
            string response = ServerRequester.SendPostRequest(request, "submit-form").Result;
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new LpNoResponseException();
            }
            return new SubmitFormResponse(response);
        }

        private void ApplyResponseToModel(SubmitFormResponse response)
        {
            LpBackend.Instance.Frontend.HideLoadingIndicator();
            // On success the sync is scheduled right away, while the message is still open, and
            // pressing OK or closing the message opens the main screen. On failure the same
            // message type is shown with no follow-up action.
            if (response.Success)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.SubmitFormResult, response.ResultText,
                    () => LpBackend.Instance.Frontend.ShowMainScreen());
                Engine.ScheduleUberSync();
            }
            else
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.SubmitFormResult, response.ResultText);
            }
        }
    }
}
