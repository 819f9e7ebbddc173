/*
 * Dialog for posting an invite on a social network wall. It reads the network type and the card id
 * from its arguments, fills the editable text with the card's wall text, and uses the card's
 * header as the title. Post reads the text, the link and the access token on the UI thread, closes
 * the dialog, and then posts on a background task. The task records a successful post with the
 * backend, hides the loading indicator and shows a popup for success or failure. Failures are
 * reported the same way whether the token was missing, the request threw, or the reply was not as
 * expected.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.LogFolder;
using BackendLibrary.SocialNetworks;
using BackendLibrary.Utils.i18n;
using Frontend.Helpers;
using Newtonsoft.Json.Linq;

namespace Frontend.Fragments
{
	/// <summary>
	/// The invite post for a network the client is signed in to: the wall text can be edited,
	/// Post puts it with the invite link on the client's wall through the network's API.
	/// </summary>
	public class InviteFriendPostFragment : BaseDialogFragment
	{
		/// <summary>
		/// Argument key for the network type, which is stored as its int value.
		/// </summary>
		private const string NetworkTypeKey = "SOCIAL_NETWORK_TYPE";

		private SocialAccount.SocialNetworkType _type;
		private InviteFriendCard _card;
		private EditText _messageInput;

		public static InviteFriendPostFragment NewInstance(SocialAccount.SocialNetworkType type, int cardId)
		{
			var fragment = new InviteFriendPostFragment();
			var args = new Bundle();
			args.PutInt(NetworkTypeKey, (int)type);
			args.PutInt(Consts.CardId, cardId);
			fragment.Arguments = args;
			return fragment;
		}

		public override void OnCreateDialogView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The int is cast back to the enum; an int that matches no member still casts, and
			// Post then treats it like any type that is not Facebook.
			_type = (SocialAccount.SocialNetworkType)Arguments.GetInt(NetworkTypeKey);
			_card = LpBackend.Instance.GetCard(Arguments.GetInt(Consts.CardId)) as InviteFriendCard;
			// This overrides the base frame's non-cancelable default, because the base sets that
			// default before calling this method.
			Cancelable = true;
			SetTitle(_card == null ? null : _card.Header);

			var view = LayoutInflater.From(container.Context).Inflate(Resource.Layout.messagebox_social_network_post, container, false);
			view.FindViewById<TextView>(Resource.Id.message_social_icon).Text = _type.ToString();
			_messageInput = view.FindViewById<EditText>(Resource.Id.message_social_input);
			// With no card the text starts empty, and the title stays hidden.
			_messageInput.Text = _card == null ? "" : _card.GetWallText(true);
			container.AddView(view);

			SetPositiveButton(I18N.POST, (sender, args) => Post());
			SetNegativeButton(I18N.CANCEL, (sender, args) => Dismiss());
		}

		private void Post()
		{
			// The text, link and account are all read before Dismiss, while the views still exist;
			// the background task only uses these captured copies.
			var message = _messageInput.Text;
			var link = _card == null ? null : _card.GetLink(true);
			var type = _type;
			// Every type other than Facebook uses the VK account.
			var account = type == SocialAccount.SocialNetworkType.Facebook ? LpBackend.Instance.FacebookAccount : LpBackend.Instance.VkontakteAccount;
			Dismiss();
			LpBackend.Instance.Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
			System.Threading.Tasks.Task.Run(() =>
			{
				var posted = false;
				try
				{
					// A missing account gives a null token, so PostToWall returns false and the
					// failure popup is shown.
					posted = PostToWall(type, account == null ? null : account.AccessToken, message, link);
				}
				catch (Exception e)
				{
					// Network and JSON parsing errors end up here, and the result is reported as a
					// failed post.
					LpLogger.LOG_W("Invite post to " + type + " failed", e);
				}
				if (posted)
				{
					// The post is recorded with a short network tag, "fb" or "vk", and the text
					// that was actually sent.
					LpBackend.Instance.AddSocialPost(new SocialPost(type == SocialAccount.SocialNetworkType.Facebook ? "fb" : "vk", message));
				}
				LpBackend.Instance.Frontend.HideLoadingIndicator();
				LpBackend.Instance.Frontend.ShowPopup(posted ? I18N.INVITE_FRIEND_MESSAGE_POSTED_OK : I18N.INVITE_FRIEND_MESSAGE_POSTED_FAIL);
			});
		}

		/// <summary>
		/// VK: wall.post ({"response":{"post_id":..}}); Facebook: a post to me/feed ({"id":..}).
		/// </summary>
		private static bool PostToWall(SocialAccount.SocialNetworkType type, string token, string message, string link)
		{
			// With no token no request is made.
			if (string.IsNullOrEmpty(token))
			{
				return false;
			}
			using (var client = new WebClient { Encoding = Encoding.UTF8 })
			{
				JObject reply;
				if (type == SocialAccount.SocialNetworkType.Facebook)
				{
					// Facebook gets a form POST; a missing link is sent as an empty value.
					var form = new NameValueCollection
					{
						{ "message", message },
						{ "link", link ?? "" },
						{ "access_token", token }
					};
					reply = JObject.Parse(Encoding.UTF8.GetString(client.UploadValues(Server.OutsideUrl("https://graph.facebook.com/me/feed"), form)));
					// Success means only that the reply has an "id" field.
					return reply["id"] != null;
				}
				// The query values are escaped, so a text with "&" or spaces cannot break the
				// parameters; a null text or link is sent empty.
				var url = "https://api.vk.com/method/wall.post?message=" + Uri.EscapeDataString(message ?? "")
					+ "&attachments=" + Uri.EscapeDataString(link ?? "") + "&access_token=" + Uri.EscapeDataString(token) + "&v=5.131";
				reply = JObject.Parse(client.DownloadString(Server.OutsideUrl(url)));
				return reply["response"] != null;
			}
		}
	}
}
