/*
 * Handles the intent response for the B2P gateway. ParsePaymentInfo reads the sector, currency,
 * signature and order id from the payment-info XML, and Proceed builds its request from those
 * values, so parsing must come first. Proceed waits synchronously for the B2PServerRequester
 * reply. The reply then leads to one of three outcomes: a payment-status check, an error dialog
 * that resets the processing model, or an in-app web page.
 */
using System;
using System.Xml.Linq;
using BackendLibrary;
using BackendLibrary.Backend.PaymentProcessing.GetPaymentStatus;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.LogFolder;

namespace TorriDor
{
    public class B2PPaymentIntentResponce : BasePaymentIntentResponce
    {
        public int CurrencyId { get; set; }
        public int SectorId { get; set; }
        public string Signature { get; set; }

        public B2PPaymentIntentResponce(string responseString) : base(responseString)
        { }

        public override void ParsePaymentInfo(XElement paymentInfo)
        {
            // Every element is required. A missing element makes .Value throw, and a non-numeric
            // value makes Convert.ToInt32 throw.
            CurrencyId = Convert.ToInt32(paymentInfo.Element("currency-id").Value);
            SectorId = Convert.ToInt32(paymentInfo.Element("sector-id").Value);
            Signature = paymentInfo.Element("signature").Value;
            OrderId = Convert.ToInt32(paymentInfo.Element("order-id").Value);
        }

        public override void Proceed(BankCard _card, bool _needToRememberCard, decimal amount, decimal fee, string _cvv, string _pan, string _name, int _month, int _year)
        {
            // A stored card without 3-D Secure never reaches the server here. The status task
            // always receives true, ignoring _needToRememberCard.
            if(_card != null && _card.KnownCard && !_card.Need3DS)
            {
                LpLogger.LOG_I("Will pay with known card with no 3ds");
                Engine.ScheduleTaskImmediately(new GetPaymentStatusTask(true));
                return;
            }

            var result = "";

            if(_card == null || !_card.KnownCard)
            {
                LpLogger.LOG_I("Will pay with unknown card");
                // Spaces are stripped from the PAN before sending, and a null name falls back to
                // the literal CARDHOLDER.
                result = BackendLibrary.Backend.PaymentProcessing.B2PServerRequester.DoRequestWithUnknownCard(SectorId, OrderId, amount, fee, CurrencyId, 
                    Signature, _cvv, _pan.Replace(" ", ""), _name ?? "CARDHOLDER", _month, _year).Result;
            }
            else if(_card.Need3DS)
            {
                LpLogger.LOG_I("Will pay with known card with 3ds");
                // A stored card that needs 3-D Secure is sent by its token together with the CVV,
                // not by PAN.
                result = BackendLibrary.Backend.PaymentProcessing.B2PServerRequester.DoRequestWith3DSCard(SectorId, OrderId, amount, fee, CurrencyId, Signature, _cvv, _card.Token).Result;
            }
           
            // The reply is matched against StripeServerRequester's constants. Any other non-null
            // string is treated as HTML content.
            switch(result)
            {
                case (StripeServerRequester.SuccessString):
                    LpLogger.LOG_I("Got result from B2P server: OK");
                    Engine.ScheduleTaskImmediately(new GetPaymentStatusTask(_needToRememberCard));
                    break;
                case (StripeServerRequester.ErrorStatusCode):
                    LpLogger.LOG_W("Got result from B2P server: ErrorStatusCode");

                    LpBackend.Instance.Frontend.HideLoadingIndicator();

                    ApplicationMessage.CreateOkMessage(
                        MessageLogicType.PaymentProcessStatusCodeError,
                        I18N.PAYMENT_PROCESS_FAILED_SERVER_ERROR);
                    // Both error paths hide the loading indicator, show a dialog, reset the
                    // payment processing model and report an analytics error event, in that order.
                    Engine.Instance.PaymentProcessingModel.Reset();
                    Engine.Instance.Analytics.GoogleAnalytics
                    .PAYMENT_PROCESSING_ON_ERROR("Got ErrorStatusCode result from B2P server");
                    break;
                // A null reply counts as a network failure. It gets a different message type from
                // ErrorStatusCode but the same text.
                case null:
                    LpLogger.LOG_W("Got null result from B2P server:");

                    LpBackend.Instance.Frontend.HideLoadingIndicator();

                    ApplicationMessage.CreateOkMessage(
                        MessageLogicType.PaymentProcessNetworkError,
                        I18N.PAYMENT_PROCESS_FAILED_SERVER_ERROR);
                    Engine.Instance.PaymentProcessingModel.Reset();
                    Engine.Instance.Analytics.GoogleAnalytics
                    .PAYMENT_PROCESSING_ON_ERROR("Got null result from B2P server");
                    break;
                default:
                    LpLogger.LOG_I("Got result from B2P server: HTML to open");

                    LpBackend.Instance.Frontend.HideLoadingIndicator();

                    // The reply is passed as page content with a null third argument. The Yandex
                    // intent does the reverse and passes empty content with a URL.
                    LpBackend.Instance.Frontend.OpenPaymentProcessingWebPage(result, _needToRememberCard, null);
                    break;
            }
        }
    }
}
