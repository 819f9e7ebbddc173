/*
 * Submits the phone number and SMS code for verification and reacts to the result. The request and
 * error handling follow the SMS code request task: a blank body throws, a blank reply asks for an
 * internet connection, and the ERROR sentinel reports a failed first launch. An accepted code
 * hands control to the engine's follow-up tasks, and a rejected one shows a wrong-code message.
 */
namespace BackendLibrary.Backend.ExternalIntegration.SmsVerification
{
    using EngineFolder;
    using Exceptions;
    using TasksFolder;
    using Utils.Messages;

    public class SmsVerificationTask : Task, IExternalRegistrationTask
    {
        private readonly string _phone;
        private readonly string _smsCode;

        public SmsVerificationTask(string phone, string smsCode) : base("SmsVerificationTask", true)
        {
            _phone = phone;
            _smsCode = smsCode;
        }

        public override void ExecuteTask()
        {
            var request = new SmsVerificationRequest(_phone, _smsCode);
            var requestString = request.GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(requestString))
            {
                throw new LpEmptyRequestException();
            }
            // Blocks this task's thread until the post completes.
            var responseString = EIServerRequester.SendPostRequest(requestString, "sms-verification").Result;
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
            var response = new SmsVerificationResponse(responseString);

            // The accepted branch leaves the loading indicator showing, while every other normal
            // return of this method hides it.
            if (response.Accepted)
            {
                Engine.ScheduleAfterSmsVerificationNecessaryTasks();
            }
            else
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateOkMessage(MessageLogicType.WrongSmsCode, BackendLibrary.Utils.i18n.I18N.WRONG_CODE);
            }
        }
    }
}
