/*
 * Sends the answers of one FormCard to "submit-form" and reports the outcome with an OK message.
 * An empty request or empty reply throws before any message is shown. On success, closing the
 * message opens the main screen and an uber sync is scheduled. On failure only the server's text
 * is shown.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Utils;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.Utils.Messages;

namespace BackendLibrary.Backend.TasksFolder
{
	public class SendFormCardAnswersTask : Task
	{
		// ====================================================================================== Fields
		
		private readonly FormCard _formCard;
		
		
		
		// ====================================================================================== Init
		
		public SendFormCardAnswersTask(FormCard formCard) : base("SendFormCardAnswersTask", false) {
			// The card is fixed at construction and read only when the request is built in
			// ExecuteTask.
			_formCard = formCard;
		}



		// ====================================================================================== Methods

		public override void ExecuteTask() {
			var request = new SubmitFormRequest(_formCard).GenerateRequestAndCatchExceptions();
			if (string.IsNullOrWhiteSpace(request)) {
				throw new LpEmptyRequestException();
			}
			string body = ServerRequester.SendPostRequest(request, "submit-form").Result;
			if (string.IsNullOrWhiteSpace(body)) {
				throw new LpNoResponseException();
			}
			var response = new SubmitFormResponse(body);
			// The indicator is hidden before the result message is created, on both success and
			// failure.
			LpBackend.Instance.Frontend.HideLoadingIndicator();
			ApplyResponseToModel(response);
		}
		
		private void ApplyResponseToModel(SubmitFormResponse response) {
			// Only a successful submit attaches a callback and triggers the sync; the failure
			// message has no action.
			if (response.Success) {
				ApplicationMessage.CreateOkMessage(MessageLogicType.SubmitFormResult, response.ResultText,
					() => { LpBackend.Instance.Frontend.ShowMainScreen(); }
				);
				Engine.ScheduleUberSync();
			}
			else {
				ApplicationMessage.CreateOkMessage(MessageLogicType.SubmitFormResult, response.ResultText);
			}
		}
	}
}
