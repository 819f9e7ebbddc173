/*
 * Fetches the partner's info and city and language flags and merges them into the model.
 * ExecuteTask posts the request, and after the blocking wait it checks whether the dispatcher
 * thread is still available; if not, the reply is dropped without error. Otherwise the parsed
 * values are written under the model lock, a save is scheduled and the backend is told that the
 * partner info changed.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Downloads the partner's settings and texts (get-partner-info) into the model.
    /// </summary>
    public class GetPartnerInfoTask : Task
    {
        public GetPartnerInfoTask(bool isNecessaryTask = false) : base("GetPartnerInfoTask", isNecessaryTask)
        {
        }

        public override void ExecuteTask()
        {
            var request = new GetPartnerInfoRequest().GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(request))
            {
                throw new LpEmptyRequestException();
            }
            string response = ServerRequester.SendPostRequest(request, "get-partner-info", IsNecessaryTask ? 3 : 1).Result;
            // Checked after the blocking wait, so a reply that arrives when the dispatcher no
            // longer has the thread changes nothing; this return happens even for a blank reply.
            if (!TaskDispatcher.Instance().IsThreadAvailable())
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new LpNoResponseException();
            }
            var partnerInfoResponse = new GetPartnerInfoResponse(response);
            lock (Model.Lock)
            {
                ApplyResponseToModel(partnerInfoResponse);
            }
            Engine.ScheduleSaveModelImmediately();
            LpBackend.Instance.OnPartnerInfoChanged();
        }

        private void ApplyResponseToModel(GetPartnerInfoResponse response)
        {
            var model = Engine.Instance.Model;
            model.PartnerInfo = response.PartnerInfo;
            // MultiCity and MultiLanguage are nullable here: a reply without them keeps the values
            // already in the model, such as those RegisterTask stored.
            if (response.MultiCity.HasValue)
            {
                model.MultiCity = response.MultiCity.Value;
            }
            if (response.MultiLanguage.HasValue)
            {
                model.MultiLanguage = response.MultiLanguage.Value;
            }
        }
    }
}
