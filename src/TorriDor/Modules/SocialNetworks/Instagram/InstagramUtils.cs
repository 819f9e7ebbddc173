/*
 * Handles the Instagram follow check: builds the authorize and relationship URLs, routed through
 * Server.OutsideUrl, stores the access token taken from the redirect URI, and asks asynchronously
 * whether the user follows a page. CheckFollow does nothing until GetAccessToken has stored a
 * token, and it hands its answer to LpBackend.OnExitFollowInstagramScreen.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;

namespace TorriDor.Modules.SocialNetworks.Instagram
{
	public class InstagramUtils
	{
		public const string AppKey = "YOUR_INSTAGRAM_CLIENT_ID";
		public const string Permissions = "follower_list";

		public static string AuthorizeUri()
		{
			var uri = "https://www.instagram.com/oauth/authorize/?client_id=YOUR_INSTAGRAM_CLIENT_ID&redirect_uri=http://rewards.example/facebook_auth&response_type=token&scope=follower_list";
			return BackendLibrary.Backend.ModelFolder.Server.OutsideUrl(uri);
		}

		public static string CheckFollowUri(string pageId)
		{
			var uri = "https://api.instagram.com/v1/users/" + pageId + "/relationship?access_token=" + Engine.Instance.Model.InstagramAccessToken;
			return BackendLibrary.Backend.ModelFolder.Server.OutsideUrl(uri);
		}

		public static void GetAccessToken(string uri)
		{
			try
			{
				if (string.IsNullOrEmpty(uri) || !uri.Contains("access_token"))
				{
					return;
				}
				// Takes the text between the first and second '='; for "...#access_token=abc" this
				// yields "abc".
				string accessToken = uri.Split('=')[1];

				Engine.Instance.Model.InstagramAccessToken = accessToken;

				Engine.ScheduleSaveModelImmediately();
			}
			catch(Exception ex)
			{
				LpLogger.LOG_W("Cant get access token for instagram", ex);
				ApplicationMessage.CreateOkMessage(
						MessageLogicType.SorryFunctionUnvailable, I18N.SORRY_FUNCTION_UNVAILABLE);
			}
		}

		public static void CheckFollow(FollowInstagramCard card)
		{
			if (string.IsNullOrWhiteSpace(Engine.Instance.Model.InstagramAccessToken) || card == null)
			{
				return;
			}

			var webClient = new WebClient();

			// Runs when the download finishes; a network error shows an unavailable message and
			// triggers a sync instead of producing a result.
			webClient.DownloadStringCompleted += (o, args) =>
			{
				if (args.Error != null)
				{
					LpLogger.LOG_W("Error while CheckFollow FollowInstagramCard:" + args.Error);
					ApplicationMessage.CreateOkMessage(
						MessageLogicType.SorryFunctionUnvailable, I18N.SORRY_FUNCTION_UNVAILABLE);
					Engine.ScheduleSyncImmediately();
					return;
				}

				try
				{
					// The user counts as following only when the JSON text has outgoing_status set
					// to follows; a null body counts as not following.
					var follow = args.Result != null && Regex.IsMatch(args.Result, "\"outgoing_status\"\\s*:\\s*\"follows\"");

					LpLogger.LOG_D("for pageid: " + card.PageId + " follow: " + follow);

					LpBackend.Instance.OnExitFollowInstagramScreen(follow, card);
				}
				catch (Exception ex)
				{
					LpLogger.LOG_W("Cant check instagram follow", ex);
				}
			};

			webClient.DownloadStringAsync(new Uri(CheckFollowUri(card.PageId)));
		}
	}
}
