/*
 * Runs one SMS code request from start to finish: it builds the request XML, posts it and blocks
 * until the reply arrives, then turns each outcome into a UI reaction. An empty body throws. A
 * blank reply asks for an internet connection, and the ERROR sentinel reports a failed first
 * launch. A parsed reply either restarts the SMS authorization timer or passes the server message
 * to the tech support message.
 */
namespace BackendLibrary.Backend.ExternalIntegration.SmsCodeRequest
{
    using EngineFolder;
    using Exceptions;
    using TasksFolder;
    using Utils.Messages;

    public class SmsCodeRequestTask : Task, IExternalRegistrationTask
    {
        private readonly string _phone;

        public SmsCodeRequestTask(string phone) : base("SmsCodeRequestTask", true)
        {
            _phone = phone;
        }

        public override void ExecuteTask()
        {
            var request = new SmsCodeRequestRequest(_phone);
            var requestString = request.GenerateRequestAndCatchExceptions();
            // A null or blank body means nothing is sent; the task fails with an exception
            // instead, without hiding the loading indicator.
            if (string.IsNullOrWhiteSpace(requestString))
            {
                throw new LpEmptyRequestException();
            }
            // The type string must match the request's own type, because EIServerRequester checks
            // that the reply contains it.
            var responseString = EIServerRequester.SendPostRequest(requestString, "sms-code-request").Result;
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
            var response = new SmsCodeRequestResponse(responseString);

            // Hidden before branching, so both the success and failure paths leave the indicator
            // off.
            LpBackend.Instance.Frontend.HideLoadingIndicator();
            if (response.Result)
            {
                LpBackend.Instance.Frontend.RestartSmsAuthorizationTimer();
            }
            else
            {
                ApplicationMessage.CreateCallToTechsupportMessage(response.Message);
            }
        }
    }
}
