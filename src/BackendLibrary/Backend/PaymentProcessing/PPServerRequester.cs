/*
 * Sends an XML request to the payment processing server through the base requester and accepts the
 * reply only if it contains an expected marker.
 */
using System.Threading.Tasks;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.PaymentProcessing
{
    public class PPServerRequester : AbstractSimpleServerRequester
    {
        /// <summary>
        /// The URL is PPServerAddress + API/1.0/ + type, tried once with a 50-second timeout. Null
        /// comes back when the base call gives no string or the reply lacks waitingType, and only
        /// the second case is logged.
        /// </summary>
        public static async Task<string> SendPostRequest(string request, string type, string waitingType)
        {
            const int TIMEOUT_MS = 50000;
            const int MAX_TRIES = 1;
            var response = await SendPostRequest(Engine.Instance.Model.PPServerAddress + "API/1.0" + "/" + type, type, request, "PPServerRequester", TIMEOUT_MS, MAX_TRIES) as string;
            if (response is string)
            {
                if (response.Contains(waitingType))
                {
                    return response;
                }
                LpLogger.LOG_E("Error type response from PPS: " + response);
                return null;
            }
            return null;
        }
    }
}
