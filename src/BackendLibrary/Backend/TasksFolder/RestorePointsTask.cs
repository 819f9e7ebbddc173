/*
 * Asks the server to move points from an earlier device and tells the user the outcome.
 * ExecuteTask posts restore-account and passes the parsed reply to ApplyResponseToModel without
 * taking the model lock, because only the frontend and the scheduler are touched.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Asks the server to move the points of an old device (found by the email or phone given
    /// there) to this one (restore-account).
    /// </summary>
    public class RestorePointsTask : Task
    {
        private readonly string _email;
        private readonly string _phone;

        public RestorePointsTask(string email, string phone) : base("RestorePointsTask")
        {
            _email = email;
            _phone = phone;
        }

        public override void ExecuteTask()
        {
            var request = new RestorePointsRequest(_email, _phone).GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(request))
            {
                throw new LpEmptyRequestException();
            }
            string response = ServerRequester.SendPostRequest(request, "restore-account").Result;
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new LpNoResponseException();
            }
            ApplyResponseToModel(new RestorePointsResponse(response));
        }

        private void ApplyResponseToModel(RestorePointsResponse response)
        {
            var frontend = LpBackend.Instance.Frontend;
            frontend.HideLoadingIndicator();
            if (response.Accepted)
            {
                // The sync is scheduled at once; it does not wait for the user to press OK.
                // CreateOkMessage uses its action for both buttons, so closing the message also
                // leads to the main screen.
                Engine.ScheduleSyncImmediately();
                ApplicationMessage.CreateOkMessage(MessageLogicType.RestoreAccountAccepted,
                    string.IsNullOrWhiteSpace(response.Text) ? I18N.RESTORE_POINTS : response.Text,
                    () => frontend.ShowMainScreen());
            }
            else
            {
                // A refusal opens the tech-support screen instead of a dialog, with the server's
                // text when it is not blank.
                frontend.ShowRestoreAccountTechsupportScreen(string.IsNullOrWhiteSpace(response.Text) ? I18N.MOVE_POINTS_BY_TECHSUPPORT2 : response.Text);
            }
        }
    }
}
