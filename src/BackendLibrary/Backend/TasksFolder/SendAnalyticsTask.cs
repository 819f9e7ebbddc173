/*
 * Uploads queued analytics events to the log server and clears the ones sent. The task quits
 * quietly, without throwing, when there is no connection, no model, no log server, no events or no
 * request body. Events are removed only when the server's reply is not "ERROR", so a failed upload
 * keeps them for the next run.
 */
using BackendLibrary.Backend.Blackbox;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Uploads the recorded analytics events as the blackbox of a log request; the sent events are
    /// dropped.
    /// </summary>
    public class SendAnalyticsTask : Task
    {
        public SendAnalyticsTask() : base("SendAnalyticsTask")
        {
        }

        public override void ExecuteTask()
        {
            if (Engine.NetworkState == NetworkState.NoInternetConnection || Engine.Instance.Model == null
                || string.IsNullOrWhiteSpace(Engine.Instance.Model.LogServer))
            {
                return;
            }
            var events = Engine.Instance.Analytics.GetEvents();
            if (events.Count == 0)
            {
                return;
            }
            // The log array is empty, so the request carries analytics only.
            var request = new LogRequest(new Log[0], Analytics.ToBlackbox(events), Engine.Instance.Model.ClientId);
            string postData = request.GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(postData))
            {
                return;
            }
            string result = TorriDor.LogServerRequester.SendPostRequest(postData).Result;
            if (result != "ERROR")
            {
                // The list passed is the one that was sent.
                Engine.Instance.Analytics.RemoveEvents(events);
            }
        }
    }
}
