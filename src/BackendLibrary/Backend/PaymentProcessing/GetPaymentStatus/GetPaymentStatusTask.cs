/*
 * Polls the payment processing server for the result of the current payment and drives the UI to a
 * final outcome. ExecuteTask shows a wait indicator, records the start time and sends one
 * get-payment-status request. GetPaymentResultFromServer handles the reply; while the payment is
 * still in progress it sleeps and calls itself to resend the same request text. Success and
 * failure each run the model's callback when one is set and otherwise show a status screen.
 */
namespace BackendLibrary.Backend.PaymentProcessing.GetPaymentStatus
{
    using System;
    using EngineFolder;
    using LogFolder;
    using TasksFolder;
    using BackendLibrary.Utils.i18n;

    public class GetPaymentStatusTask : Task, IPaymentProcessingTask
    {
        private readonly bool _needToRememberCard;
        /// <summary>
        /// Captured in the constructor, so a later change to the model's PaymentId does not change
        /// which payment is polled.
        /// </summary>
        private readonly int _paymentId;
        /// <summary>
        /// Set at the start of ExecuteTask and read by every poll to bound the total waiting time.
        /// </summary>
        private long _startTimestamp;

        public GetPaymentStatusTask(bool needToRememberCard) : base("GetPaymentStatusTask", false)
        {
            _needToRememberCard = needToRememberCard;
            _paymentId = Engine.Instance.PaymentProcessingModel.PaymentId;
        }

        public override void ExecuteTask()
        {
            LpBackend.Instance.Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
            _startTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
            // Built once; its generated text is reused unchanged for every retry.
            var getPaymentStatusRequest = new GetPaymentStatusRequest
            {
                ClientLogin = BackendLibrary.Backend.EngineFolder.Engine.Instance.Model.ClientId,
                PublicClientId = BackendLibrary.Backend.EngineFolder.Engine.Instance.Model.PublicId,
                PaymentId = _paymentId,
                RememberBankCard = _needToRememberCard
            };
            var request = getPaymentStatusRequest.Generate();
            var responseString = PPServerRequester.SendPostRequest(request, "get-payment-status", "result").Result;
            GetPaymentResultFromServer(responseString, request);
        }

        /// <summary>
        /// Recursive: each InProgress reply within the time limit sleeps and re-enters with the new
        /// reply, adding one stack frame. The frames unwind only when a final status, a timeout or
        /// a null reply is reached.
        /// </summary>
        private void GetPaymentResultFromServer(string responseString, string request)
        {
            if (responseString != null)
            {
                var statusResponse = new GetPaymentStatusResponse(responseString);
                switch (statusResponse.Status)
                {
                    case GetPaymentStatusResponse.GetPaymentResponseStatus.Succeeded:
                        Engine.Instance.Analytics.GoogleAnalytics.PAYMENT_PROCESSING_SUCCESSFUL_PAYMENT();
                        LpLogger.LOG_I("Got success result in GetPaymentResultFromServer");
                        // A SuccessAction replaces all of the default handling below, including
                        // hiding both loading indicators.
                        if (Engine.Instance.PaymentProcessingModel.SuccessAction != null)
                        {
                            Engine.Instance.PaymentProcessingModel.SuccessAction();
                        }
                        else
                        {
                            LpBackend.Instance.Frontend.HideLoadingIndicator();
                            LpBackend.Instance.Frontend.HidePaymentLoadingIndicator();
                            // Only delivery and service orders reset the payment option, empty the
                            // cart and log ORDER_COMPLETED. For both types the model is cast to
                            // DeliveryPaymentModel to read the order id.
                            if (Engine.Instance.PaymentProcessingModel.Type == TorriDor.BasePaymentModel.PaymentTypes.DeliveryOrder || Engine.Instance.PaymentProcessingModel.Type == TorriDor.BasePaymentModel.PaymentTypes.NvServiceOrder)
                            {
                                Engine.Instance.Model.Menu.SelectedPaymentOption = ModelFolder.Menu.PaymentOptionType.Default;
                                Engine.Instance.Model.Menu.SetDeliveryCartEmpty();
                                BackendLibrary.Backend.EngineFolder.Engine.Instance.Analytics.CUSTOM_EVENT("ORDER_COMPLETED",
                                    new Blackbox.AnalyticsOption("order_id", ((TorriDor.DeliveryPaymentModel)Engine.Instance.PaymentProcessingModel).DeliveryOrderId),
                                    new Blackbox.AnalyticsOption("sum", Engine.Instance.PaymentProcessingModel.Amount));
                            }
                            LpBackend.Instance.Frontend.ShowPaymentStatusScreen(statusResponse.Message, LpBackend.Instance.Frontend.ShowMainScreen, true);
                        }
                        break;
                    // NotAllowed and Error are handled identically; the server message goes to
                    // FailedAction or to the status screen.
                    case GetPaymentStatusResponse.GetPaymentResponseStatus.NotAllowed:
                    case GetPaymentStatusResponse.GetPaymentResponseStatus.Error:
                        Engine.Instance.Analytics.GoogleAnalytics.PAYMENT_PROCESSING_ON_ERROR("GetPaymentStatusResponse error: " + statusResponse.Status);
                        LpLogger.LOG_W("Got error result in GetPaymentResultFromServer: " + statusResponse.Status);
                        LpBackend.Instance.Frontend.HideLoadingIndicator();
                        LpBackend.Instance.Frontend.HidePaymentLoadingIndicator();
                        if (Engine.Instance.PaymentProcessingModel.FailedAction != null)
                        {
                            Engine.Instance.PaymentProcessingModel.FailedAction(statusResponse.Message);
                        }
                        else
                        {
                            LpBackend.Instance.Frontend.ShowPaymentStatusScreen(statusResponse.Message, LpBackend.Instance.Frontend.NavigateBackTwoScreens, false);
                        }
                        break;
                    case GetPaymentStatusResponse.GetPaymentResponseStatus.InProgress:
                        // The limit is 100 seconds from _startTimestamp, with 5 seconds between
                        // polls. For example, a reply at 98 s passes the check, sleeps until about
                        // 103 s and polls once more; if that reply is still InProgress, it fails
                        // the check and ends as a timeout. Time spent inside requests counts
                        // toward the limit.
                        if (LpDateTime.DateTimeTotalMillis(LpDateTime.Now) - _startTimestamp < 100 * 1000)
                        {
                            // Thread.Sleep blocks the thread running this task for the whole
                            // pause.
                            System.Threading.Thread.Sleep(5 * 1000);
                            responseString = PPServerRequester.SendPostRequest(request, "get-payment-status", "result").Result;
                            GetPaymentResultFromServer(responseString, request);
                        }
                        else
                        {
                            // On timeout the user sees a bank-error text instead of a server
                            // message.
                            Engine.Instance.Analytics.GoogleAnalytics.PAYMENT_PROCESSING_ON_ERROR("Got timeout error result in GetPaymentResultFromServer");
                            LpLogger.LOG_W("Got timeout error result in GetPaymentResultFromServer");
                            LpBackend.Instance.Frontend.HideLoadingIndicator();
                            LpBackend.Instance.Frontend.HidePaymentLoadingIndicator();
                            if (Engine.Instance.PaymentProcessingModel.FailedAction != null)
                            {
                                Engine.Instance.PaymentProcessingModel.FailedAction(I18N.PAYMENT_PROCESS_FAILED_BANK_ERROR);
                            }
                            else
                            {
                                LpBackend.Instance.Frontend.ShowPaymentStatusScreen(I18N.PAYMENT_PROCESS_FAILED_BANK_ERROR, LpBackend.Instance.Frontend.NavigateBackTwoScreens, false);
                            }
                        }
                        break;
                }
            }
            else
            {
                // A null reply at any poll, first or retry, ends here, and the callback given to
                // the OK message navigates back two screens.
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                LpBackend.Instance.Frontend.HidePaymentLoadingIndicator();
                Utils.Messages.ApplicationMessage.CreateOkMessage(Utils.Messages.MessageLogicType.PaymentIntentStatusError, I18N.PAYMENT_PROCESS_FAILED_SERVER_ERROR, () =>
                {
                    LpBackend.Instance.Frontend.NavigateBackTwoScreens();
                });
            }
        }
    }
}
