/*
 * Sends the code the user typed and acts on the server's verdict. ExecuteTask posts confirm-phone,
 * parses the reply and handles it inside the model lock. A rejected code only shows a message and
 * leaves the model alone. An accepted one updates the phone confirmation state, schedules a save
 * and a sync, and returns to the main screen.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Sends the confirmation code the user received (confirm-phone).
    /// </summary>
    public class PhoneConfirmationFinalTask : Task
    {
        private readonly string _code;

        public PhoneConfirmationFinalTask(string code) : base("PhoneConfirmationFinalTask")
        {
            _code = code;
        }

        public override void ExecuteTask()
        {
            var request = new ConfirmPhoneRequest(_code).GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(request))
            {
                throw new LpEmptyRequestException();
            }
            string response = ServerRequester.SendPostRequest(request, "confirm-phone").Result;
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new LpNoResponseException();
            }
            var confirmResponse = new ConfirmPhoneResponse(response);
            lock (Model.Lock)
            {
                ApplyResponseToModel(confirmResponse);
            }
        }

        private void ApplyResponseToModel(ConfirmPhoneResponse response)
        {
            var frontend = LpBackend.Instance.Frontend;
            frontend.HideLoadingIndicator();
            if (!response.Accepted)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.WrongPhoneConfirmationSmsCode,
                    string.IsNullOrWhiteSpace(response.Text) ? I18N.WRONG_CODE : response.Text);
                return;
            }
            var model = Engine.Instance.Model;
            // A full confirmation object in the reply replaces the stored one. Without it, the
            // stored one, if any, is just marked confirmed. When both are null the model is left
            // unchanged, but the save, sync and main screen still follow.
            if (response.PhoneConfirmation != null)
            {
                model.PhoneConfirmation = response.PhoneConfirmation;
            }
            else if (model.PhoneConfirmation != null)
            {
                model.PhoneConfirmation.IsConfirmed = true;
            }
            Engine.ScheduleSaveModelImmediately();
            Engine.ScheduleSyncImmediately();
            frontend.ShowMainScreen();
        }
    }
}
