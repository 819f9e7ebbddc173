/*
 * Requests an invite-a-friend promo code from the server and stores it, together with its
 * expiration timestamp, in the model. The model write and the save scheduling both happen under
 * Model.Lock. The loading indicator is hidden whether the task succeeds or throws.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Internal;

namespace BackendLibrary.Backend.TasksFolder
{
    public class GeneratePromoCodeTask:Task
    {

        public GeneratePromoCodeTask() : base("GeneratePromoCodeTask")
        {
        }

        public override void ExecuteTask()
        {
            try
            {
                GenerateInviteFriendPromoCodeRequest generateInviteFriendPromoCodeRequest = new GenerateInviteFriendPromoCodeRequest();
                string request = generateInviteFriendPromoCodeRequest.GenerateRequestAndCatchExceptions();
                if (string.IsNullOrWhiteSpace(request))
                {
                    throw new LpEmptyRequestException();
                }
                // No attempt count is passed here, so SendPostRequest uses its default, and
                // .Result blocks until the call completes.
                string response = ServerRequester.SendPostRequest(request, "generate-invite-friend-promo-code").Result;
                if (string.IsNullOrWhiteSpace(response))
                {
                    throw new LpNoResponseException();
                }
                GenerateInviteFriendPromoCodeResponse generateCodeResponse = new GenerateInviteFriendPromoCodeResponse(response);
                // The save is scheduled inside the same lock, right after the new code is written.
                lock (Model.Lock)
                {
                    ApplyResponseToModel(generateCodeResponse);
                    Engine.ScheduleSaveModelImmediately();
                }
            }
            finally
            {
                // This finally block hides the indicator on every path. Any exception from the try
                // block still propagates after it runs.
                LpBackend.Instance.Frontend.HideLoadingIndicator();
            }
        }

        private void ApplyResponseToModel(GenerateInviteFriendPromoCodeResponse response)
        {
            // The stored code is replaced by a new object built from the reply, not updated in
            // place.
            Engine.Instance.Model.InviteFriendPromoCode = new InviteFriendPromoCode(response.Code, response.ExpirationTimestamp);
        }
    }
}
