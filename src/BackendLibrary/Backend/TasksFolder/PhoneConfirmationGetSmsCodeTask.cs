/*
 * Requests an SMS with a confirmation code for the given phone and routes the user by the server's
 * answer. ExecuteTask posts the request and hands the parsed reply to ApplyResponseToModel. That
 * method hides the loading indicator and chooses the next step from the Result string. The model
 * is not touched.
 */
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Asks the server to send a confirmation code by SMS to the phone
    /// (request-phone-confirmation-sms-code).
    /// </summary>
    public class PhoneConfirmationGetSmsCodeTask : Task
    {
        private readonly string _phone;

        public PhoneConfirmationGetSmsCodeTask(string phone) : base("PhoneConfirmationGetSmsCodeTask")
        {
            _phone = phone;
        }

        public override void ExecuteTask()
        {
            var request = new PhoneConfirmationSmsCodeRequest(_phone).GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(request))
            {
                throw new LpEmptyRequestException();
            }
            string response = ServerRequester.SendPostRequest(request, "request-phone-confirmation-sms-code").Result;
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new LpNoResponseException();
            }
            ApplyResponseToModel(new PhoneConfirmationSmsCodeResponse(response));
        }

        private void ApplyResponseToModel(PhoneConfirmationSmsCodeResponse response)
        {
            var frontend = LpBackend.Instance.Frontend;
            frontend.HideLoadingIndicator();
            // Only "code-sent" moves on to the code entry screen. "phone-exists" shows its own
            // message, and any other result, a null one included, falls to the tech-support
            // message. In both message cases a non-blank server text replaces the built-in one.
            switch (response.Result)
            {
                case "code-sent":
                    frontend.ShowPhoneConfirmationEnterCodeScreen();
                    break;
                case "phone-exists":
                    ApplicationMessage.CreateOkMessage(MessageLogicType.PhoneConfirmationPhoneExists,
                        string.IsNullOrWhiteSpace(response.Text) ? I18N.PHONE_CONFIRMATION_PHONE_EXISTS : response.Text);
                    break;
                default:
                    ApplicationMessage.CreateOkMessage(MessageLogicType.PhoneConfirmationTechsupport,
                        string.IsNullOrWhiteSpace(response.Text) ? I18N.PHONE_CONFIRMATION_USE_TECHSUPPORT : response.Text);
                    break;
            }
        }
    }
}
