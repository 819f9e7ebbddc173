/*
 * Downloads one form definition and stores it in the model's form list, and offers two ways to do
 * it. ExecuteTask runs as a task: it downloads, lets any exception propagate to its caller, then
 * opens the form screen. GetForm runs the same download on a thread-pool thread, logs any failure
 * and yields null instead. Both paths share DownloadForm, which replaces the stored form under the
 * model lock and schedules a save before returning it.
 */
using System;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Forms;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Downloads a native form (get-form) into the model's forms. Run as a task it opens the form
    /// screen; GetForm returns the form to a caller that awaits it.
    /// </summary>
    public class GetFormTask : Task
    {
        private readonly int _formId;
        private readonly long _version;

        public GetFormTask(int formId, long version) : base("GetFormTask " + formId)
        {
            _formId = formId;
            _version = version;
        }

        public override void ExecuteTask()
        {
            var form = DownloadForm();
            LpBackend.Instance.Frontend.HideLoadingIndicator();
            // Id and Version come from the downloaded form, not from the constructor arguments.
            LpBackend.Instance.Frontend.ShowFormScreen(form.Id, form.Version);
        }

        /// <summary>
        /// The form, or null when it could not be downloaded.
        /// </summary>
        public System.Threading.Tasks.Task<Form> GetForm()
        {
            // The model is updated even when the caller ignores the returned task; only exceptions
            // are swallowed.
            return System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    return DownloadForm();
                }
                catch (Exception e)
                {
                    LpLogger.LOG_W("Cannot download form " + _formId, e);
                    return null;
                }
            });
        }

        private Form DownloadForm()
        {
            var request = new GetFormRequest(_formId, _version).GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(request))
            {
                throw new LpEmptyRequestException();
            }
            string response = ServerRequester.SendPostRequest(request, "get-form").Result;
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new LpNoResponseException();
            }
            var formResponse = new GetFormResponse(response);
            lock (Model.Lock)
            {
                ApplyResponseToModel(formResponse);
            }
            Engine.ScheduleSaveModelImmediately();
            return formResponse.form;
        }

        private void ApplyResponseToModel(GetFormResponse response)
        {
            var forms = Engine.Instance.Model.Forms;
            // RemoveAll before Add leaves exactly one form with this Id, so a new download
            // replaces an older one instead of duplicating it.
            forms.RemoveAll(form => form.Id == response.form.Id);
            forms.Add(response.form);
        }
    }
}
