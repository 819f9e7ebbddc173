/*
 * Fetches the bills for one card from the server and shows them. ExecuteTask builds the get-bills
 * request, posts it and blocks on the reply, then swaps the parsed bills into
 * Engine.Instance.Billing under the model lock. After that it hides the loading indicator and
 * opens the bills list. A blank request or reply throws before anything changes.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Downloads the bills of a bill-payment card and opens the bills list.
    /// </summary>
    public class GetBillsTask : Task
    {
        private readonly int _cardId;

        public GetBillsTask(int cardId) : base("GetBillsTask")
        {
            _cardId = cardId;
        }

        public override void ExecuteTask()
        {
            var request = new GetBillsRequest(_cardId).GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(request))
            {
                throw new LpEmptyRequestException();
            }
            // .Result blocks this worker thread until the post finishes.
            string response = ServerRequester.SendPostRequest(request, "get-bills").Result;
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new LpNoResponseException();
            }
            var billsResponse = new GetBillsResponse(response);
            lock (Model.Lock)
            {
                ApplyResponseToModel(billsResponse);
            }
            LpBackend.Instance.Frontend.HideLoadingIndicator();
            LpBackend.Instance.Frontend.ShowBillingsListScreen();
        }

        private void ApplyResponseToModel(GetBillsResponse response)
        {
            // The whole Billing object is replaced, so categories, bills, header and button name
            // always come from the same reply. No model save is scheduled here, unlike the form
            // and partner-info tasks; the bills sit on the Engine instance, not on Model.
            Engine.Instance.Billing = new Billing(response.BillCategories, response.Bills, response.Header, response.PaymentButtonName);
        }
    }
}
