/*
 * Posts a log payload to the configured log server, under a path ending in the app's public id.
 */
using System;
using TorriDor.Modules.DigitalOrdering;
using BackendLibrary.Backend.Network;
using BackendLibrary.LogFolder;
using BackendLibrary.Backend.EngineFolder;
using System.Net;

namespace TorriDor
{
	public class LogServerRequester : AbstractSimpleServerRequester
	{
		public const string ERROR = "ERROR";

		public static async System.Threading.Tasks.Task<string> SendPostRequest(string request)
		{
			try
			{
				// A slash is added only when LogServer lacks a trailing one. The method returns
				// null when the call yields an HttpStatusCode, and ERROR otherwise or on any
				// exception.
				var ret = await AbstractSimpleServerRequester.SendPostRequest(Engine.Instance.Model.LogServer + (Engine.Instance.Model.LogServer.EndsWith("/") ? "" : "/") + Engine.Instance.Model.PublicId, "log", request, "LogServerRequester");
				if (ret is HttpStatusCode)
				{
					return null;
				}
				else
				{
					return ERROR;
				}
			}
			catch
			{
				return ERROR;
			}
		}
	}
}
