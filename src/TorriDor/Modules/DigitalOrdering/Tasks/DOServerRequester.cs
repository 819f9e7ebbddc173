/*
 * Posts a request body to "/digitalordering/api/v1/" plus the given type on the digital-ordering
 * server URL. Returns the result only when the base requester gives back a string; otherwise
 * returns null.
 */
using System.Threading.Tasks;

using BackendLibrary.Backend.EngineFolder;

namespace TorriDor.Modules.DigitalOrdering.Tasks
{
	public class DOServerRequester : AbstractSimpleServerRequester
	{
		public async static Task<string> SendPostRequest(string request, string type, string waitingType = "")
		{
			var res = await AbstractSimpleServerRequester.SendPostRequest(BackendLibrary.Backend.ModelFolder.Server.GetDOPhoneServerUrl() + "/digitalordering/api/v1/" + type, type, request, "DOServerRequester", 50000, 1, true, false);

			if (res is string)
			{
				return res as string;
			}
			return null;
		}
	}
}
