/*
 * Checks whether a phone number belongs to a client in the partner's system and sends the user on.
 * A known client gets the SMS code screen and an SMS code request. An unknown client gets the
 * registration form. Network failures end in a user-facing message.
 */
namespace BackendLibrary.Backend.ExternalIntegration.CheckClientExistence
{
    using EngineFolder;
    using Exceptions;
    using SmsCodeRequest;
    using TasksFolder;
    using Utils.Messages;

    /// <summary>
    /// Asks the partner's system whether the phone belongs to a client: a known client gets an SMS
    /// code and the code screen, a new one the registration form.
    /// </summary>
    public class CheckClientExistenceTask : Task, IExternalRegistrationTask
    {
        private readonly string _parsedPhone;
        /// <summary>
        /// _parsedPhone is what is sent to the server, while _phone is what the screens display.
        /// </summary>
        private readonly string _phone;
        private readonly bool _checkboxValue;

        public CheckClientExistenceTask(string parsedPhone, string phone, bool checkboxValue) : base("CheckClientExistenceTask", true)
        {
            _parsedPhone = parsedPhone;
            _phone = phone;
            _checkboxValue = checkboxValue;
        }

        public override void ExecuteTask()
        {
            // An empty request means generation failed, so the task stops with an exception
            // instead of posting.
            var requestString = new CheckClientExistenceRequest(_parsedPhone, _checkboxValue).GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(requestString))
            {
                throw new LpEmptyRequestException();
            }
            // .Result blocks this task until the POST completes.
            var responseString = EIServerRequester.SendPostRequest(requestString, "check-client-existence").Result;
            // An empty answer is treated as lost connectivity. The loading indicator is hidden
            // before the message appears.
            if (string.IsNullOrWhiteSpace(responseString))
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, BackendLibrary.Utils.i18n.I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }
            // The requester's ERROR marker leads to the first-launch failure message instead.
            if (responseString == EIServerRequester.ERROR)
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateFirstLaunchFailedUpMessage();
                return;
            }
            var response = new CheckClientExistenceResponse(responseString);

            LpBackend.Instance.Frontend.HideLoadingIndicator();
            if (response.Exists)
            {
                // The screen is shown first, then the SMS code is requested immediately with the
                // parsed phone.
                LpBackend.Instance.Frontend.ShowSmsAuthorizationScreen(_phone);
                Engine.ScheduleTaskImmediately(new SmsCodeRequestTask(_parsedPhone));
            }
            else
            {
                LpBackend.Instance.Frontend.ShowExternalRegistrationFormScreen(_phone);
            }
        }
    }
}
