/*
 * Posts a request body to the external integration server at the configured server URL plus
 * '/1.0/' and the request type. The reply falls into three outcomes: null when the base requester
 * returns no string, the ERROR sentinel when the reply text does not contain the type name, and
 * otherwise the raw reply.
 */
using System;
using System.Threading.Tasks;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.ExternalIntegration
{
    public class EIServerRequester : AbstractSimpleServerRequester
    {
        public const string ERROR = "ERROR";

        public static async Task<string> SendPostRequest(string request, string type)
        {
            var response = await SendPostRequest($"{Engine.Instance.Model.PartnerInfo.ExternalIntegration.ServerUrl}/1.0/{type}", type, request, "EIServerRequester", 50000, 1, false, false);
            var responseString = response as string;
            if (responseString == null)
            {
                return null;
            }

            // For type "sms-code-request", a reply lacking that text is logged and replaced by
            // ERROR.
            if (!responseString.Contains(type))
            {
                LpLogger.LOG_E("Error type response from EIS: " + response);
                return ERROR;
            }
            
            return responseString;
        }
    }
}
