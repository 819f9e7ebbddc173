/*
 * Stores a bank card for the client. It gets a card token either from an Apple or Android wallet
 * or from the active gateway's save-card call, then posts the token and a masked number to the
 * backend and returns the new bank card id. ExecuteTask is the only entry point; it reports every
 * failure as 0 after hiding the loading indicator and, in most cases, showing a message.
 */
using System;
using System.Threading.Tasks;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.PaymentProcessing;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;

namespace TorriDor
{
    public class SaveBankCardTask : IPaymentProcessingTask
    {
        private bool needToRememberCard;
        private readonly string _pan;
        private string _token;
        private readonly string cvc;
        private int month;
        private int year;

        public SaveBankCardTask(string cvc, string pan, int month, int year, bool needToRememberCard)
        {
            this.needToRememberCard = needToRememberCard;
            this.year = year;
            this.month = month;
            this.cvc = cvc;
            _pan = pan;
        }

        public async Task<int> ExecuteTask()
        {
            try
            {
                // Wallet payments reuse the token already held in the payment model, so no gateway
                // call is made.
                if (Engine.Instance.PaymentProcessingModel.IsAppleOrAndroidPay)
                {
                    _token = Engine.Instance.PaymentProcessingModel.AppleOrAndroidToken;
                    needToRememberCard = false;
                }
                else
                {
                    // Only the listed gates produce a token. For any other gate _token stays null,
                    // and the empty-token branch below reports a bank error.
                    switch (Engine.Instance.PaymentProcessingModel.PaymentGate)
                    {
                        case BasePaymentModel.Gate.UsaEpay:
                            _token = await UsaEpayServerRequester.SaveCard(cvc, _pan, month, year);
                            break;
                        case BasePaymentModel.Gate.Stripe:
                        case BasePaymentModel.Gate.StripeConnect:
                            _token = await StripeConnectServerRequester.SaveCard(cvc, _pan, month, year);
                            break;
                    }
                }

                if (string.IsNullOrWhiteSpace(_token))
                {
                    LpLogger.LOG_W("Cannot execute SaveBankCardTask because of empty token");
                    LpBackend.Instance.Frontend.HideLoadingIndicator();
                    ApplicationMessage.CreateOkMessage(MessageLogicType.Default,I18N.PAYMENT_PROCESS_FAILED_BANK_ERROR);

                    return 0;
                }

                // A token equal to ErrorStatusCode means the gate rejected the request. Here only
                // the indicator is hidden and no message is shown.
                if (_token == StripeServerRequester.ErrorStatusCode)
                {
                    LpBackend.Instance.Frontend.HideLoadingIndicator();
                    return 0;
                }

                var maskedPan = CreateMaskedPan();
                var request = new SendBankCardRequest();

                // The call blocks on .Result. A null reply becomes LpNoResponseException, so it
                // ends in the catch below with the server-error message.
                var response = PPServerRequester.SendPostRequest(request.Generate(_token, maskedPan),
                    "save-bank-card", "result").Result;

                if (response == null)
                {
                    throw new LpNoResponseException();
                }

                var saveResponse = new SaveBankCardResponse(response);

                return saveResponse.BankCardId;
            }
            catch
            {
                LpLogger.LOG_W("Cannot save bank card on server");
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateOkMessage(MessageLogicType.Default, I18N.PAYMENT_ERROR_SERVER_ERROR);
            }

            return 0;
        }

        /// <summary>
        /// Keeps the first and last four characters, e.g. "4111111111111111" gives "4111 ******
        /// 1111". Blank input or fewer than eight characters gives a fixed placeholder, so the two
        /// parts never overlap.
        /// </summary>
        private string CreateMaskedPan()
        {
            if (string.IsNullOrWhiteSpace(_pan))
            {
                return "0000 ****** 0000";
            }

            if (_pan.Length < 8)
            {
                return "0000 ****** 0000";
            }

            var pref = _pan.Substring(0, 4);
            var postf = _pan.Substring(_pan.Length - 4, 4);
            return pref + " ****** " + postf;
        }
    }
}
