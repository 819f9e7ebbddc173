/*
 * Sends the registration to the partner's server and acts on the answer. Accepted: the SMS code
 * screen is shown and an SMS code request is scheduled. Rejected: the server's message is shown.
 * Empty answers and the requester's ERROR marker end in the same messages as the client check, and
 * the loading indicator is hidden on each of these paths.
 */
namespace BackendLibrary.Backend.ExternalIntegration.RegisterNewClient
{
    using EngineFolder;
    using Exceptions;
    using SmsCodeRequest;
    using TasksFolder;
    using Utils.Messages;

    /// <summary>
    /// Registers the user in the partner's system; an accepted registration continues with the SMS
    /// code.
    /// </summary>
    public class RegisterNewClientTask : Task, IExternalRegistrationTask
    {
        private readonly string _phone;
        private readonly string _name;
        private readonly string _surname;

        public RegisterNewClientTask(string phone, string name, string surname) : base("RegisterNewClientTask", true)
        {
            _phone = phone;
            _name = name;
            _surname = surname;
        }

        public override void ExecuteTask()
        {
            // An empty request means generation failed, so the task throws instead of posting.
            var requestString = new RegisterNewClientRequest(_phone, _name, _surname).GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(requestString))
            {
                throw new LpEmptyRequestException();
            }
            // .Result blocks until the POST completes.
            var responseString = EIServerRequester.SendPostRequest(requestString, "register-new-client").Result;
            // An empty answer is treated as lost connectivity.
            if (string.IsNullOrWhiteSpace(responseString))
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, BackendLibrary.Utils.i18n.I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }
            if (responseString == EIServerRequester.ERROR)
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateFirstLaunchFailedUpMessage();
                return;
            }
            var response = new RegisterNewClientResponse(responseString);

            LpBackend.Instance.Frontend.HideLoadingIndicator();
            if (response.Accepted)
            {
                // The same phone string is used for the screen and for the SMS code request.
                LpBackend.Instance.Frontend.ShowSmsAuthorizationScreen(_phone);
                Engine.ScheduleTaskImmediately(new SmsCodeRequestTask(_phone));
            }
            else
            {
                // Shows the server's reason for the rejection. It is an empty string if the
                // response had no message element.
                ApplicationMessage.CreateOkMessage(MessageLogicType.RegistrationReject, response.Message);
            }
        }
    }
}
