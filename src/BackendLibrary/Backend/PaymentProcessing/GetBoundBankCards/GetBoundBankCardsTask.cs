/*
 * Fetches the client's bound cards, stores them on the payment processing model and then opens the
 * payment start screen for the current payment type. The constructor captures the payment type and
 * schedules a PaymentGateTask immediately. Execute does the network work and never throws: any
 * failure is logged and becomes an empty list. ExecuteTask awaits it, hides the loading indicator
 * and chooses the start screen's arguments per type.
 */
namespace BackendLibrary.Backend.PaymentProcessing.GetBoundBankCards
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BackendLibrary.Backend.EngineFolder;
    using BackendLibrary.Backend.Exceptions;
    using LogFolder;
    using TasksFolder;
    using BackendLibrary.Utils.i18n;
    using BackendLibrary.Backend.PaymentProcessing;
    using Backend.PaymentProcessing.Internal;

    public class GetBoundBankCardsTask : Task, IPaymentProcessingTask
    {
        /// <summary>
        /// Read once in the constructor, so the screen chosen later follows the type at the time of
        /// construction, even if the model's type changes before the task runs.
        /// </summary>
        private readonly TorriDor.BasePaymentModel.PaymentTypes _paymentType;
        public GetBoundBankCardsTask() : base("GetBoundBankCardsTask", false)
        {
            _paymentType = Engine.Instance.PaymentProcessingModel.Type;
            // Scheduled as a side effect of construction, before this task itself has run.
            Engine.ScheduleTaskImmediately(new TorriDor.PaymentGateTask());
        }

        /// <summary>
        /// The body has no await and blocks on .Result, so the returned task is already complete
        /// when the caller receives it.
        /// </summary>
        public async System.Threading.Tasks.Task<List<BankCard>> Execute()
        {
            try
            {
                var request = new GetBoundBankCardsRequest();
                var responseString = PPServerRequester.SendPostRequest(request.Generate(), "get-bound-bank-cards", "bound-bank-cards").Result;
                if (responseString == null)
                {
                    throw new LpNoResponseException();
                }
                var response = new GetBoundBankCardsResponse(responseString);
                // The model's list is replaced only on success; on failure the catch returns a new
                // empty list and leaves the stored cards as they were.
                Engine.Instance.PaymentProcessingModel.BankCards = response.BankCards;
                return response.BankCards;
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("Cannot get bank cards", e);
                return new List<BankCard>();
            }
        }

        /// <summary>
        /// Because Execute swallows its own failures, this catch mainly covers the screen selection
        /// below, for example a failed cast of the payment model.
        /// </summary>
        public async override void ExecuteTask()
        {
            try
            {
                var bankCards = await Execute();

                LpBackend.Instance.Frontend.HideLoadingIndicator();
                // The title is the menu header, the donation card preview text, the certificate
                // name, the bill name or a fixed delivery string. The flag is true for donations,
                // the bill's Editable value for utilities and false for the rest. A type with no
                // case shows no screen.
                switch (_paymentType) 
                { 
                    case TorriDor.BasePaymentModel.PaymentTypes.NvServiceOrder:
                        LpBackend.Instance.Frontend.ShowPaymentStartScreen(Engine.Instance.PaymentProcessingModel.Amount, false, Backend.EngineFolder.Engine.Instance.Model.Menu.Header);
                        break;
                    case TorriDor.BasePaymentModel.PaymentTypes.Donation:
                        LpBackend.Instance.Frontend.ShowPaymentStartScreen(Engine.Instance.PaymentProcessingModel.Amount, true, ((TorriDor.DonationPaymentModel)Engine.Instance.PaymentProcessingModel).Card.PreviewText);
                        break;
                    case TorriDor.BasePaymentModel.PaymentTypes.BuyCertificate:
                        var certificate = BackendLibrary.Backend.EngineFolder.Engine.Instance.Model.GiftCertificateItems.FirstOrDefault(item => item.Id == ((TorriDor.CertificatePaymentModel)Engine.Instance.PaymentProcessingModel).CertificateId);
                        LpBackend.Instance.Frontend.ShowPaymentStartScreen(Engine.Instance.PaymentProcessingModel.Amount, false, certificate.Name);
                        break;
                    case TorriDor.BasePaymentModel.PaymentTypes.PublicUtilities:
                        LpBackend.Instance.Frontend.ShowPaymentStartScreen(Engine.Instance.PaymentProcessingModel.Amount, ((TorriDor.PublicUtilitiesPaymentModel)Engine.Instance.PaymentProcessingModel).Bill.Editable, ((TorriDor.PublicUtilitiesPaymentModel)Engine.Instance.PaymentProcessingModel).Bill.Name);
                        break;
                    case TorriDor.BasePaymentModel.PaymentTypes.DeliveryOrder:
                        LpBackend.Instance.Frontend.ShowPaymentStartScreen(Engine.Instance.PaymentProcessingModel.Amount, false, BackendLibrary.Utils.i18n.I18N.DELIVERY_ORDER_PAYMENT);
                        break;
                } 
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("Cannot get bank cards from server", e);
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                Utils.Messages.ApplicationMessage.CreateOkMessage(Utils.Messages.MessageLogicType.PaymentProcessNetworkError, I18N.PAYMENT_ERROR_SERVER_ERROR, null);
            }
        }
    }
}
