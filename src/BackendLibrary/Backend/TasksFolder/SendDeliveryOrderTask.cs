/*
 * Submits the current delivery order to the server and applies the server's verdict to the shared
 * model. ExecuteTask builds the request, posts it to "add-delivery-order", parses the reply, then
 * applies it, hides the loading indicator and schedules an immediate model save, all inside
 * Model.Lock. An accepted order paid by in-app bank card is handed to a payment model and a task
 * that fetches bound cards. Any other accepted order is reported to the backend as completed, and
 * a rejected order shows an OK message with the server's text. An empty request or reply throws
 * before the model is touched.
 */
using System.Globalization;
using BackendLibrary.Backend.Blackbox;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.Utils.Messages;

namespace BackendLibrary.Backend.TasksFolder
{
	public class SendDeliveryOrderTask : Task
	{
		public SendDeliveryOrderTask() : base("SendDeliveryOrderTask", false) {
		}

		public override void ExecuteTask()
		{
			// Build request.
			var addDeliveryOrderRequest = new AddDeliveryOrderRequest();
			
			string postData = addDeliveryOrderRequest.GenerateRequestAndCatchExceptions();
			if(string.IsNullOrWhiteSpace(postData))
			{
				throw new LpEmptyRequestException(); // Exception message will be processed on main thread.
			}
			
			// Send request.
			string body = ServerRequester.SendPostRequest(postData, "add-delivery-order").Result;
			if(string.IsNullOrWhiteSpace(body))
			{
				throw new LpNoResponseException(); // Exception message will be processed on main thread.
			}
			
			// Parse response.
			var response = new AddDeliveryOrderResponse(body);
			
			// Holding Model.Lock keeps the model update and the save scheduling in one step with
			// respect to other code that takes the same lock.
			lock(Model.Lock)
			{
				ApplyResponseToModel(response);
				LpBackend.Instance.Frontend.HideLoadingIndicator();
				Engine.ScheduleSaveModelImmediately();
			}
		}
		
		private void ApplyResponseToModel(AddDeliveryOrderResponse response)
		{
            LpBackend.Instance.Frontend.HideLoadingIndicator();
			if (response.Accepted) {
                // The "sum" value is the menu total scaled by PartnerInfo.Multiplier through
                // PurchaseAmount.IncreaseCurrencyRanc, then converted to decimal with the
                // invariant culture. The same expression is used for the payment amount and for
                // the ORDER_COMPLETED event.
                Engine.Instance.Analytics.CUSTOM_EVENT("SUBMIT_ORDER", new AnalyticsOption("order_id", response.OrderId), new AnalyticsOption("sum", System.Convert.ToDecimal(PurchaseAmount.IncreaseCurrencyRanc(Engine.Instance.Model.Menu.TotalPrice(), Engine.Instance.Model.PartnerInfo.Multiplier), CultureInfo.InvariantCulture)));
                // On the in-app card path ORDER_COMPLETED is not sent here, and the
                // delivery-accepted callback is not invoked; the flow continues with the
                // bound-cards task.
                if (Engine.Instance.Model.Menu.SelectedPaymentOption == Menu.PaymentOptionType.BankCardApp) {
                    Engine.Instance.PaymentProcessingModel = new TorriDor.DeliveryPaymentModel(response.OrderId, System.Convert.ToDecimal(PurchaseAmount.IncreaseCurrencyRanc(Engine.Instance.Model.Menu.TotalPrice(), Engine.Instance.Model.PartnerInfo.Multiplier), CultureInfo.InvariantCulture));
                    Engine.ScheduleTaskImmediately(new PaymentProcessing.GetBoundBankCards.GetBoundBankCardsTask());
                } else {
                    LpBackend.Instance.OnDeliveryOrderAccepted(response.ResultText);
                    Engine.Instance.Analytics.CUSTOM_EVENT("ORDER_COMPLETED", new AnalyticsOption("order_id", response.OrderId), new AnalyticsOption("sum", System.Convert.ToDecimal(PurchaseAmount.IncreaseCurrencyRanc(Engine.Instance.Model.Menu.TotalPrice(), Engine.Instance.Model.PartnerInfo.Multiplier), CultureInfo.InvariantCulture)));
                }
            } else {
                // A rejected order leaves the model unchanged apart from the save that is
                // scheduled afterwards.
                ApplicationMessage.CreateOkMessage(MessageLogicType.DeliveryCheckoutResult, response.ResultText);
            }
        }
	}
}
