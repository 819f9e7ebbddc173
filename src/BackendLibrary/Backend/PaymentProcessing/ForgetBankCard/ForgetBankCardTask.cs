/*
 * Asks the payment processing server to forget one bound card and mirrors the result locally. On
 * Succeeded or InProgress the card is removed from the engine's card list and the card screen is
 * refreshed; otherwise the server message is shown. Any exception, including a missing reply,
 * hides the loading indicator before it is rethrown.
 */
namespace BackendLibrary.Backend.PaymentProcessing.ForgetBankCard
{
    using Internal;
    using EngineFolder;
    using Exceptions;
    using TasksFolder;
    using Utils.Messages;

    public class ForgetBankCardTask : Task, IPaymentProcessingTask
    {

        private readonly BankCard _card;

        public ForgetBankCardTask(BankCard card) : base("ForgetBankCardTask", false)
        {
            _card = card;
        }

        public override void ExecuteTask()
        {
            try
            {
                var request = new ForgetBankCardRequest();
                var responseString = PPServerRequester.SendPostRequest(request.Generate(_card), "forget-bank-card", "result").Result;
                if (responseString == null)
                {
                    throw new LpNoResponseException();
                }
                var response = new ForgetBankCardResponse(responseString);
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                // InProgress counts as done here, so the card leaves the local list before the
                // server reports completion.
                if (response.Status == ForgetBankCardResponse.ForgetBankCardStatus.Succeeded || response.Status == ForgetBankCardResponse.ForgetBankCardStatus.InProgress)
                {
                    Engine.Instance.PaymentProcessingModel.BankCards.Remove(_card);
                    LpBackend.Instance.Frontend.UpdateBankCardsListScreen();
                }
                else
                {
                    ApplicationMessage.CreateOkMessage(MessageLogicType.ForgetBankCardFailed, response.Message);
                }
            }
            catch
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                throw;
            }
        }
    }
}
