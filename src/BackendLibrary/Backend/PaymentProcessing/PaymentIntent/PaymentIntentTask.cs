/*
 * Runs one payment attempt: it saves a newly entered card when the gate needs it, sends a payment
 * intent to the payment processing server, and hands the parsed reply to a gate-specific response
 * object that carries on. Card details and the remember flag come from the constructor. The amount
 * is copied from the engine's payment model when the task is created, while the gate, fee switch,
 * handler and pre-payment action are read from that model during ExecuteTask. On a failed card
 * save, an empty reply or an unsuccessful status, the loading indicator is hidden; an empty reply
 * also shows a server-error message.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;
using TorriDor;

namespace BackendLibrary.Backend.PaymentProcessing.PaymentIntent
{
    public class PaymentIntentTask : Task, IPaymentProcessingTask
    {
        /// <summary>
        /// Replaced by a new BankCard after a successful save when none was passed in.
        /// </summary>
        private BankCard _card;
        private readonly decimal _purchaseAmount;
        private readonly string _cvv;
        private readonly string _pan;
        private readonly string _name;
        private readonly int _month;
        private readonly int _year;
        private bool _needToRememberCard;

        /// <summary>
        /// The null resolves to the string cvv overload, so this ends in the full constructor with
        /// no card details and needToRememberCard true.
        /// </summary>
        public PaymentIntentTask(BankCard card) : this(card, null)
        {
        }

        /// <summary>
        /// The chained constructor first sets the remember flag to true, and this body then
        /// overwrites it.
        /// </summary>
        public PaymentIntentTask(BankCard card, bool needToRememberCard) : this(card, null)
        {
            _needToRememberCard = needToRememberCard;
        }

        /// <summary>
        /// Defaults to true, and only the three-argument constructor can turn it off; it is checked
        /// only in the existing-card branch for the gates tested at the start of ExecuteTask.
        /// </summary>
        private bool _needToDoActionBeforePayment = true;

        public PaymentIntentTask(BankCard card, bool needToRememberCard, bool needToDoActionBeforePayment) : this(card, null)
        {
            _needToRememberCard = needToRememberCard;
            _needToDoActionBeforePayment = needToDoActionBeforePayment;
        }

        public PaymentIntentTask(BankCard card, string cvv) : this(card, cvv, null, null, 0, 0, true)
        {
        }

        public PaymentIntentTask(BankCard card, string cvv, string pan, string name, int month, int year, bool needToRememberCard) : base("PaymentIntentTask")
        {
            _card = card;
            _cvv = cvv;
            _pan = pan;
            _name = name;
            _month = month;
            _year = year;
            _needToRememberCard = needToRememberCard;
            // Captured once here, so a later change to the model's Amount does not affect this
            // task.
            _purchaseAmount = Engine.Instance.PaymentProcessingModel.Amount;
        }

        /// <summary>
        /// Declared async void, so callers cannot await its completion.
        /// </summary>
        public override async void ExecuteTask()
        {
            // For these three gates the card must exist on the server before the intent: a new
            // card is saved first, and an existing card goes through the pre-payment action check.
            if (Engine.Instance.PaymentProcessingModel.PaymentGate == BasePaymentModel.Gate.UsaEpay
                || Engine.Instance.PaymentProcessingModel.PaymentGate == BasePaymentModel.Gate.StripeConnect
                || Engine.Instance.PaymentProcessingModel.PaymentGate == BasePaymentModel.Gate.Stripe)
            {
                if (_card == null)
                {
                    //если нужно делать действие до ИНТЕНТА
                    if (Engine.Instance.PaymentProcessingModel.ActionBeforePaymentIntent != null
                        && !Engine.Instance.PaymentProcessingModel.ActionBeforePaymentIntent())
                        return;

                    // SaveBankCardTask returns the new card id, and 0 means the save failed.
                    var result = await new SaveBankCardTask(_cvv, _pan, _month, _year, _needToRememberCard).ExecuteTask();
                    if (result == 0)
                    {
                        LpBackend.Instance.Frontend.HideLoadingIndicator();
                        return;
                    }
                    // The saved card gets a mask built from the PAN, an empty token, no 3-D Secure
                    // and KnownCard true.
                    _card = new BankCard(result, CreateMaskedPan(), "", false, true);
                }
                else
                {
                    // Month and year are both 0 for every constructor except the seven-argument
                    // one, so a card passed through the shorter constructors always reaches the
                    // action check.
                    if (_card != null && _month == 0 && _year == 0)
                    {
                        if (_needToDoActionBeforePayment && Engine.Instance.PaymentProcessingModel.ActionBeforePaymentIntent != null
                            && !Engine.Instance.PaymentProcessingModel.ActionBeforePaymentIntent())
                            return;
                    }
                }
            }

            // Every other gate runs the pre-payment action whenever one is set, and a false result
            // ends the task here.
            if (Engine.Instance.PaymentProcessingModel.PaymentGate != BasePaymentModel.Gate.UsaEpay
                && Engine.Instance.PaymentProcessingModel.PaymentGate != BasePaymentModel.Gate.StripeConnect
                && Engine.Instance.PaymentProcessingModel.PaymentGate != BasePaymentModel.Gate.Stripe)
            {
                if (Engine.Instance.PaymentProcessingModel.ActionBeforePaymentIntent != null
                    && !Engine.Instance.PaymentProcessingModel.ActionBeforePaymentIntent())
                    return;
            }

            var request = new PaymentIntentRequest
            {
                ClientLogin = Engine.Instance.Model.ClientId,
                PublicClientId = Engine.Instance.Model.PublicId,
                PurchaseAmount = _purchaseAmount
            };

            if (Engine.Instance.PaymentProcessingModel.NeedToShowComission())
            {
                // Otherwise Fee stays 0, and Generate leaves the fee element out under the same
                // condition.
                request.Fee = Engine.Instance.PaymentProcessingModel.GetCommissionOnlyAmount();
            }

            if (_card != null)
            {
                // With no card, BankCardId stays 0, and Generate omits it.
                request.BankCardId = _card.BankCardId;
            }
            
            request.HandlerType = Engine.Instance.PaymentProcessingModel.HandlerType;
            request.Handler = Engine.Instance.PaymentProcessingModel.Handler;

            var xmlRequest = request.Generate();
            if(xmlRequest == null)
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateOkMessage(MessageLogicType.PaymentProcessStatusCodeError, I18N.PAYMENT_PROCESS_FAILED_SERVER_ERROR);
                return;
            }
            // Waits for the post through Result; the reply must contain result, or
            // PPServerRequester returns null.
            var response = PPServerRequester.SendPostRequest(xmlRequest, "payment-intent", "result").Result;
            if (string.IsNullOrWhiteSpace(response))
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateOkMessage(MessageLogicType.PaymentProcessStatusCodeError, I18N.PAYMENT_PROCESS_FAILED_SERVER_ERROR);
                return;
            }

            BasePaymentIntentResponce paymentIntentResponse = null;
            // Each gate has its own response class, which parses the reply and carries Status,
            // OrderId and PaymentId.
            switch (Engine.Instance.PaymentProcessingModel.PaymentGate)
            {
                case BasePaymentModel.Gate.SyveTor:
                    paymentIntentResponse = new SyveTorPaymentIntentResponce(response);
                    break;
                case BasePaymentModel.Gate.Best2Pay:
                    paymentIntentResponse = new B2PPaymentIntentResponce(response);
                    break;
                case BasePaymentModel.Gate.YandexMoney:
                    paymentIntentResponse = new YandexMoneyPaymentIntentResponce(response);
                    break;
                case BasePaymentModel.Gate.Stripe:
                    paymentIntentResponse = new StripePaymentIntentResponce(response);
                    break;
                case BasePaymentModel.Gate.StripeConnect:
                    paymentIntentResponse = new StripeConnectPaymentIntentResponce(response);
                    break;
                case BasePaymentModel.Gate.Payeezy:
                    paymentIntentResponse = new PayeezyPaymentIntentResponce(response);
                    break;
                case BasePaymentModel.Gate.UsaEpay:
                    paymentIntentResponse = new UsaEpayPaymentIntentResponce(response);
                    break;
            }

            LpLogger.LOG_I("Got " + paymentIntentResponse.Status + " from PPS");
            // When the model flags a device wallet payment through IsAppleOrAndroidPay, the card
            // is not remembered, whatever the constructor set.
            if (Engine.Instance.PaymentProcessingModel.IsAppleOrAndroidPay)
            {
                _needToRememberCard = false;
            }
            // The enum's default value is accepted alongside Succeeded; in both cases the order
            // and payment ids are stored on the model before Proceed continues the gate-specific
            // flow.
            if (paymentIntentResponse.Status == BasePaymentIntentResponce.PaymentIntentStatus.Succeeded
                || paymentIntentResponse.Status == default(BasePaymentIntentResponce.PaymentIntentStatus))
            {
                Engine.Instance.PaymentProcessingModel.OrderId = paymentIntentResponse.OrderId;
                Engine.Instance.PaymentProcessingModel.PaymentId = paymentIntentResponse.PaymentId;
                paymentIntentResponse.Proceed(_card, _needToRememberCard, request.PurchaseAmount, request.Fee, _cvv, _pan, _name, _month, _year);
            }
            else
            {
                // Other statuses are reported to analytics with the status text, and the loading
                // indicator is hidden.
                Engine.Instance.Analytics.GoogleAnalytics.PAYMENT_PROCESSING_ON_ERROR("PaymentIntentResponse: " + paymentIntentResponse.Status);
                LpBackend.Instance.Frontend.HideLoadingIndicator();
            }
        }

        /// <summary>
        /// Keeps the first and last four digits, e.g. 1234567812345678 becomes 1234 ****** 5678. A
        /// blank PAN, or one shorter than 8 characters, gets the fixed placeholder, so the two kept
        /// parts never overlap.
        /// </summary>
        private string CreateMaskedPan()
        {
            if (string.IsNullOrWhiteSpace(_pan))
                return "0000 ****** 0000";
            if (_pan.Length < 8)
                return "0000 ****** 0000";

            var firstPan = _pan.Substring(0, 4);
            var secondPan = _pan.Substring(_pan.Length - 4, 4);

            return firstPan + " ****** " + secondPan;
        }
    }
}
