/*
 * Fetches a personal token of the given type and opens the stored url with the token appended.
 * ExecuteTask posts the request and passes the parsed reply straight to ApplyResponseToModel. That
 * method builds the final url, hides the loading indicator and asks the frontend to open it.
 * Nothing in the model changes, so no lock is taken.
 */
using System;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Opens a partner page that needs the user's personal token: the token (get-personal-url-token)
    /// is added to the url's query as "token".
    /// </summary>
    public class OpenUrlWithTokenTask : Task
    {
        private readonly string _tokenType;
        private readonly string _url;
        private readonly bool _openInFullBrowser;

        public OpenUrlWithTokenTask(string tokenType, string url, bool openInFullBrowser) : base("OpenUrlWithTokenTask")
        {
            _tokenType = tokenType;
            _url = url;
            _openInFullBrowser = openInFullBrowser;
        }

        public override void ExecuteTask()
        {
            var request = new GetPersonalUrlTokenRequest(_tokenType).GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(request))
            {
                throw new LpEmptyRequestException();
            }
            string response = ServerRequester.SendPostRequest(request, "get-personal-url-token").Result;
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new LpNoResponseException();
            }
            ApplyResponseToModel(new GetPersonalUrlTokenResponse(response));
        }

        private void ApplyResponseToModel(GetPersonalUrlTokenResponse response)
        {
            // Example: "/page" becomes "/page?token=…", while "/page?a=1" becomes
            // "/page?a=1&token=…". A null token is sent as an empty value, leaving "token=" at the
            // end. EscapeDataString percent-encodes the token, so a space turns into %20.
            var separator = _url.Contains("?") ? "&" : "?";
            var url = _url + separator + "token=" + Uri.EscapeDataString(response.Token ?? "");
            LpBackend.Instance.Frontend.HideLoadingIndicator();
            LpBackend.Instance.Frontend.OpenUrl(url, _openInFullBrowser, true);
        }
    }
}
