/*
 * Fetches a payment token from the server, encrypts it with the Crypto helper, and opens the
 * caller's URL with the token appended. The URL opens in the full browser or not, according to the
 * flag. The task is not necessary, and no attempt count is passed. An exception thrown before the
 * URL opens skips hiding the loading indicator.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Utils;

namespace BackendLibrary.Backend.TasksFolder
{
    public class GetBest2PayTokenTask:Task
    {
        private readonly string _url;
        private bool _openInFullBrowser;
        public GetBest2PayTokenTask(string url, bool openInFullBrowser) : base("GetBest2PayTokenTask", false)
        {
            _url = url;
            _openInFullBrowser = openInFullBrowser;
        }

        public override void ExecuteTask()
        {
            GetBest2PayTokenRequest getBest2PayTokenRequest = new GetBest2PayTokenRequest();
            string request = getBest2PayTokenRequest.GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(request))
            {
                throw new LpEmptyRequestException();
            }
            // .Result blocks until the call finishes, and a blank reply is thrown as
            // LpNoResponseException.
            string response = ServerRequester.SendPostRequest(request, "get-best2pay-token").Result;
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new LpNoResponseException();
            }
            GetBest2PayTokenResponse generateCodeResponse = new GetBest2PayTokenResponse(response);
            lock (Model.Lock)
            {
                ApplyResponseToModel(generateCodeResponse);
            }
        }

        private void ApplyResponseToModel(GetBest2PayTokenResponse response)
        {
            // The token from the reply is encrypted before it leaves this method.
            string encodedToken = Crypto.GetBest2PayEncryptedToken(response.Token);
            // The token is joined with "&", not "?". For example, a URL "X?a=1" becomes
            // "X?a=1&token=" followed by the encrypted token.
            LpBackend.Instance.Frontend.OpenUrl(_url + "&token=" + encodedToken, _openInFullBrowser);
            // The indicator is hidden only after OpenUrl returns, so this line runs only on the
            // success path.
            LpBackend.Instance.Frontend.HideLoadingIndicator();
        }
    }
}
