/*
 * Posts the user's answered partner questions to a dedicated user-data server, once per need flag.
 * ExecuteTask returns early when the model does not ask for this send, when partner info is
 * missing, or when no question has an answer. Every exception inside the try block, including the
 * thrown empty-request and no-response exceptions, is logged as a warning and swallowed. The
 * optional continuation runs in the finally block, so it fires on early returns, on success and
 * after failures.
 */
using System;
using System.Linq;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.TasksFolder
{
	public class SendUserDataTask : Task
	{
		// ================================================================================================
		// ====================================================================================== Fields
		// ================================================================================================

		private readonly Action _continuationAction;

        // ================================================================================================
        // ====================================================================================== Init
        // ================================================================================================
        
        public SendUserDataTask(Action continuationAction = null) : base("SendUserDataTask", false) {
			// Null is allowed; the finally block invokes it only when it is set.
			_continuationAction = continuationAction;
		}


		// ================================================================================================
		// ====================================================================================== Methods
		// ================================================================================================
        
		public override void ExecuteTask() {
            try {
                if (!Engine.Instance.Model.NeedToSendUserDataOnPisServer) {
                    return;
                }

			    if (Engine.Instance.Model.PartnerInfo == null) {
				    return;
			    }
			    
			    // This counts the unanswered questions. If every question is unanswered, the send
			    // is skipped. Example: 5 questions with 0 answers gives 5 == 5, so the method
			    // returns. An empty question list also returns (0 == 0).
			    int questionsCount = Engine.Instance.Model.PartnerInfo.Questions.Count(q => !q.HasAnswer());
			    if (questionsCount == Engine.Instance.Model.PartnerInfo.Questions.Count) {
			        return;
			    }
			    
				// Build request.
				var sendUserDataRequest = new SendUserDataRequest();

				string postData = sendUserDataRequest.GenerateRequestAndCatchExceptions();
				if(string.IsNullOrWhiteSpace(postData))
				{
					throw new LpEmptyRequestException(); // Exception message will be processed on main thread.
				}

				// Send request.
                string body = ServerRequester.SendPostRequest(postData, "send-user-data", uri: Engine.Instance.Model.UserDataServerAddress).Result;
				if(string.IsNullOrWhiteSpace(body))
				{
					throw new LpNoResponseException(); // Exception message will be processed on main thread.
				}

				// Parse response.
				var response = new SendUserDataResponse(body);

				ApplyResponseToModel(response);
			} catch (Exception e) {
                // Because the exception is swallowed here, NeedToSendUserDataOnPisServer stays
                // true after a failure, so a later run tries again.
                LpLogger.LOG_W("Cannot send user data because of exception: " + e.Message);
			} finally {
				_continuationAction?.Invoke();
			}
		}
        
        /// <summary>
        /// The flags are switched whether or not the server accepted the data. A rejection is only
        /// logged, and the data is then marked for the sync path, with a sync scheduled.
        /// </summary>
        private void ApplyResponseToModel(SendUserDataResponse response) {
            if (!response.Result) {
                LpLogger.LOG_W("Server does not accept user data");
            }
            Engine.Instance.Model.NeedToSendUserDataOnPisServer = false;
            Engine.Instance.Model.NeedToSendUserDataInSync = true;
            Engine.ScheduleSync();
        }
	}
}
