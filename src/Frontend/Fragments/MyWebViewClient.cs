/*
 * Drives a WebView inside a dialog through social network login and action flows, chosen by the
 * ActionType given to the constructor. OnPageStarted and OnPageFinished both dispatch on the
 * current action type to per-network handlers, which read an access token from the loaded URL and
 * then either dismiss the dialog and notify LpBackend, or load the target URL once and set a flag
 * so that load is not repeated. For the Twitter and TripAdvisor flows, page HTML is read by
 * injecting JavaScript that calls the "HTMLOUT" object registered by AddJavaScriptInterfaces, so
 * that registration has to happen before those pages load. A second script interface opens a time
 * picker and writes the chosen time back into the page.
 */
using System;
using System.Text.RegularExpressions;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.SocialNetworks.Facebook;
using BackendLibrary.SocialNetworks.Odnoklassniki;
using static BackendLibrary.SocialNetworks.SocialAccount;
using BackendLibrary.SocialNetworks.Vkontakte;
using Java.Interop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Frontend.Fragments.WebViewDialogFragment;
using System.Net;
using TorriDor.Modules.SocialNetworks.Instagram;

namespace Frontend.Fragments
{
	public class MyWebViewClient : WebViewClient  {

		/// <summary>
		/// The post flows switch this to ActionFinished once they succeed, so later page events
		/// fall through both switches without acting.
		/// </summary>
		WebViewDialogFragment.ActionType _actionType;
		string _message;
		string _url;
		View _view;
		ProgressBar _progressBar;
		Android.App.Dialog _dialog;
		int _cardId;

		/// <summary>
		/// Each check flag is set right after the target URL is loaded following a login, which
		/// keeps the handlers from reloading it on every later page event.
		/// </summary>
		bool _flagCheckFacebookLike;
		bool _flagCheckFollowInstagram;
		bool _flagCheckVkontakteLike;
		bool _flagCheckTripAdvisorPost;
		/// <summary>
		/// Set by the first finished page at the facebook_auth redirect; a later such page closes
		/// the dialog only once the Instagram follow page has been loaded.
		/// </summary>
		bool _flagRedirectInstagramm;

		public MyWebViewClient (WebViewDialogFragment.ActionType actionType, string message, string url, View view, Android.App.Dialog dialog, int cardID)
		{			
			_actionType = actionType;
			_message = message;
			_url = url;
			_view = view;
			// The view passed in must contain the webview_progress_bar; it is looked up once here
			// and hidden by the handlers.
			_progressBar = _view.FindViewById<ProgressBar> (Resource.Id.webview_progress_bar);
			_dialog = dialog;
			_cardId = cardID;
		}

		public override void OnPageStarted (WebView view, string url ,Android.Graphics.Bitmap favicon)
		{
			base.OnPageStarted (view ,url, favicon);

			// The same dispatch also runs in OnPageFinished, so a handler can run twice for one
			// page; the like and follow handlers depend on their flags to act only once.
			switch (_actionType) {
			case WebViewDialogFragment.ActionType.VkPost:
				Auth_navigatedVk (view.Url);
				break;
			case WebViewDialogFragment.ActionType.FbPost:
				Auth_navigatedFb (view.Url);
				break;
			case WebViewDialogFragment.ActionType.TwPost:
				_progressBar.Visibility = ViewStates.Gone;
				Auth_navigatedTw (view);
				break;
			case WebViewDialogFragment.ActionType.OkPost:
				Auth_navigatedOk (view);
				break;
			case WebViewDialogFragment.ActionType.TripAdvPost:
				OnTripAdvisorPageLoaded (view);
				_progressBar.Visibility = ViewStates.Gone;
				break;
			case WebViewDialogFragment.ActionType.FbLike:
				Auth_navigatedFbLike (view);
				break;
			case WebViewDialogFragment.ActionType.FollowInstagram:
					Auth_navigatedInstagram (view);
				break;
			case WebViewDialogFragment.ActionType.VkLike:
				Auth_navigatedVkLike (view);
				break;
			case WebViewDialogFragment.ActionType.ShowUrl:
			case WebViewDialogFragment.ActionType.ActionFinished:
			default:
				break;
			}
		}

		public override void OnPageFinished(WebView view, string url)
		{
			base.OnPageFinished (view, url);

			// Cookies are persisted after every page so login sessions survive: API 21 and later
			// flush CookieManager, older versions sync through CookieSyncManager.
			if ((int)Build.VERSION.SdkInt >= 21) {
				CookieManager.Instance.Flush ();
			} else {
				CookieSyncManager.Instance.Sync ();
			}

			// A page titled "403 Forbidden" closes the dialog and skips all per-action handling.
			if (view.Title == "403 Forbidden") {
				_dialog.Dismiss ();
				return;
			}

			// Trace: the first finished page whose URL contains the facebook_auth host path, but
			// not instagram.com/accounts/, only sets the redirect flag; a second such page closes
			// the dialog if the follow page was already loaded.
			if (url.Contains ("rewards-host.example/facebook_auth") && !url.Contains ("instagram.com/accounts/")) {
				if (!_flagRedirectInstagramm) {
					_flagRedirectInstagramm = true;
				} else {
					if (_flagCheckFollowInstagram) {
						_dialog.Dismiss ();
						return;
					}
				}
			}

			switch (_actionType) {
			case WebViewDialogFragment.ActionType.VkPost:
				Auth_navigatedVk (view.Url);
				break;
			case WebViewDialogFragment.ActionType.FbPost:
				Auth_navigatedFb (view.Url);
				break;
			case WebViewDialogFragment.ActionType.TwPost:
				_progressBar.Visibility = ViewStates.Gone;
				Auth_navigatedTw (view);
				break;
			case WebViewDialogFragment.ActionType.OkPost:
				Auth_navigatedOk (view);
				break;
			case WebViewDialogFragment.ActionType.TripAdvPost:
				OnTripAdvisorPageLoaded (view);
				_progressBar.Visibility = ViewStates.Gone;
				break;
			case WebViewDialogFragment.ActionType.FbLike:
				Auth_navigatedFbLike (view);
				break;
			case WebViewDialogFragment.ActionType.FollowInstagram:
				Auth_navigatedInstagram (view);
				break;
			case WebViewDialogFragment.ActionType.VkLike:
				Auth_navigatedVkLike (view);
				break;
			case WebViewDialogFragment.ActionType.ShowUrl:
				// Only an OpenUrlCard that reports itself as a trigger card is checked; for any
				// other card the progress bar is just hidden.
				var card = LpBackend.Instance.GetCard (_cardId);

				if (card is OpenUrlCard && (card as OpenUrlCard).IsTriggerCard())
				{
					var openUrlCard = card as OpenUrlCard;

					// Both triggers can fire for the same page: the HTML regex check downloads the
					// original URL asynchronously, while the navigating-URL check is a substring
					// test on the current URL.
					if (!String.IsNullOrWhiteSpace(openUrlCard.TriggerHtmlRegex))
					{
						OnTriggeredOpenUrlCardPageLoaded(view.OriginalUrl, openUrlCard);
					}

					if (!String.IsNullOrWhiteSpace(openUrlCard.TriggerNavigatingUrl) &&
						view.Url.Contains (openUrlCard.TriggerNavigatingUrl)
					)
					{
						// The dialog is dismissed before the backend is told which URL triggered
						// the card.
						_dialog.Dismiss();
						LpBackend.Instance.OnOpenUrlCardTriggered(openUrlCard.Id, view.Url);
					}
				}

				_progressBar.Visibility = ViewStates.Gone;
				break;
			case WebViewDialogFragment.ActionType.ActionFinished:
			default:
				break;
			}
		}

		public override bool ShouldOverrideUrlLoading (WebView view, string url)
		{
			// Returning false lets the WebView load this exact URL itself; only an exact string
			// match takes this path.
			if(url == "http://google.com")
			{
				return false;
			}

			// For a "tel:" link, the text after the four-character prefix goes to MakeCall, so
			// "tel:123" dials "123"; returning true keeps the WebView from loading it.
			if (url.StartsWith ("tel:")) {
				LpBackend.Instance.Frontend.MakeCall (url.Substring (4));
				return true;
			}

			// Any URL containing "m.odnoklassniki" is consumed: returning true means the WebView
			// does not navigate there.
			if (url.Contains("m.odnoklassniki"))
			{
				return true;
			}


			return base.ShouldOverrideUrlLoading (view, url);
		}


		/// <summary>
		/// Vkontakte like flow: reads a token from each URL and, once logged in, loads the target
		/// URL a single time.
		/// </summary>
		void Auth_navigatedVkLike (WebView webView)
		{
			_progressBar.Visibility = ViewStates.Gone;
			VkontakteAuth.GetAccessToken (webView.Url);

			if (LpBackend.Instance.IsLoggedIn (SocialNetworkType.Vkontakte)) {
				if (_flagCheckVkontakteLike)
					return;

				OnRecievedAccessTokenLikeVk (webView);
			}
		}

		/// <summary>
		/// LoadUrl only starts navigation, so the flag is already set when the next page events for
		/// the target URL arrive.
		/// </summary>
		public void OnRecievedAccessTokenLikeVk(WebView webView)
		{
			webView.LoadUrl (_url);

			_flagCheckVkontakteLike = true;
		}


		/// <summary>
		/// Vkontakte post flow: after login it closes the dialog, marks the flow finished and
		/// reports the card to the backend; until then it shows the view and hides the progress bar
		/// so the user can fill in the login page.
		/// </summary>
		void Auth_navigatedVk (string url)
		{
			VkontakteAuth.GetAccessToken (url);

			if (LpBackend.Instance.IsLoggedIn (SocialNetworkType.Vkontakte)) {
				_dialog.Dismiss ();
				_actionType = WebViewDialogFragment.ActionType.ActionFinished;
				LpBackend.Instance.OnClickedSocialNetworkButtonOnInviteFriendScreen (SocialNetworkType.Vkontakte, _cardId);
			} else {
				_view.Visibility = ViewStates.Visible;
				_progressBar.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// Facebook counterpart of the Vkontakte like flow.
		/// </summary>
		void Auth_navigatedFbLike (WebView webView)
		{
			_progressBar.Visibility = ViewStates.Gone;
			FacebookAuth.GetAccessToken (webView.Url);

			if (LpBackend.Instance.IsLoggedIn (SocialNetworkType.Facebook)) {
				if (_flagCheckFacebookLike)
					return;
				
				OnRecievedAccessTokenLikeFb (webView);
			} 
		}
			
		/// <summary>
		/// Unlike the other flows, login here is detected by a non-empty InstagramAccessToken on
		/// LpBackend rather than by IsLoggedIn.
		/// </summary>
		void Auth_navigatedInstagram(WebView webView)
		{
			_progressBar.Visibility = ViewStates.Gone;
			InstagramUtils.GetAccessToken (webView.Url);

			if (!String.IsNullOrEmpty (LpBackend.Instance.InstagramAccessToken)) {
				if (_flagCheckFollowInstagram)
					return;

				OnRecievedAccessTokenInstagram (webView);
			} 
		}

		public void OnRecievedAccessTokenInstagram(WebView webView)
		{
			webView.LoadUrl (_url);

			_flagCheckFollowInstagram = true;
		}

		public void OnRecievedAccessTokenLikeFb(WebView webView)
		{
			webView.LoadUrl (_url);

			_flagCheckFacebookLike = true;
		}

		/// <summary>
		/// Facebook counterpart of Auth_navigatedVk.
		/// </summary>
		void Auth_navigatedFb (string url)
		{
			FacebookAuth.GetAccessToken (url);

			if (LpBackend.Instance.IsLoggedIn (SocialNetworkType.Facebook)) {
				_dialog.Dismiss ();
				_actionType = WebViewDialogFragment.ActionType.ActionFinished;
				LpBackend.Instance.OnClickedSocialNetworkButtonOnInviteFriendScreen (SocialNetworkType.Facebook, _cardId);
			} else {
				_view.Visibility = ViewStates.Visible;
				_progressBar.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// When the URL carries an Odnoklassniki code, the dialog closes and the URL goes to
		/// GetCode with the card cast to InviteFriendCard, which is null for any other card type;
		/// without a code, the view is shown unless GetCodeOK is already true.
		/// </summary>
		void Auth_navigatedOk (WebView webView)
        {
            string url = webView.Url;
            var message = new BackendLibrary.SocialNetworks.SocialMessage(_message, _url);
            var card = LpBackend.Instance.GetCard(_cardId) as InviteFriendCard;

			if (OdnoklassnikiAuth.ContainsCode (url)) {
				_dialog.Dismiss ();

				OdnoklassnikiAuth.GetCode (url, card);
			} else {
				if (!OdnoklassnikiAuth.GetCodeOK) {
					_view.Visibility = ViewStates.Visible;
					_progressBar.Visibility = ViewStates.Gone;
				}
			}
		}

		void Auth_navigatedTw (WebView webView)
		{
			// Once the URL holds an access_token nothing is injected; otherwise the script sends
			// the html element's inner markup, wrapped in head tags, to HTMLOUT.println.
			if (webView.Url.Contains ("access_token"))
				return;
			
			webView.LoadUrl ("javascript:window.HTMLOUT.println('<head>'+document.getElementsByTagName('html')[0].innerHTML+'</head>');");
		}

		public void OnTripAdvisorPageLoaded(WebView webView)
		{
			// Injects the same HTML-reading script on every TripAdvisor page event.
			webView.LoadUrl ("javascript:window.HTMLOUT.println('<head>'+document.getElementsByTagName('html')[0].innerHTML+'</head>');");
		}

		/// <summary>
		/// Downloads the page again through Server.OutsideUrl and, if the trigger regex matches
		/// anywhere in the content, closes the dialog and reports the card with a null URL; this
		/// finishes after OnPageFinished has already returned.
		/// </summary>
		public async void OnTriggeredOpenUrlCardPageLoaded(string url, OpenUrlCard card)
		{
			string content = await new WebClient ().DownloadStringTaskAsync (BackendLibrary.Backend.ModelFolder.Server.OutsideUrl (url));

			if (Regex.IsMatch (content, card.TriggerHtmlRegex))
			{
				_dialog.Dismiss();
				LpBackend.Instance.OnOpenUrlCardTriggered(card.Id, null);
			}
		}

		public bool FlagCheckFacebookLike {
			get {
				return _flagCheckFacebookLike;
			}
		}

		public bool FlagCheckVkontakteLike {
			get {
				return _flagCheckVkontakteLike;
			}
		}

		public bool FlagCheckInstagram {
			get {
				return _flagCheckFollowInstagram;
			}
		}

		/// <summary>
		/// The only flag with a setter; no code in this class changes it.
		/// </summary>
		public bool FlagCheckTripAdvisorPost {
			get {
				return _flagCheckTripAdvisorPost;
			}
			set {
				_flagCheckTripAdvisorPost = value;
			}
		}

		/// <summary>
		/// Registers the HTML reader under the name "HTMLOUT", the object the injected scripts
		/// call.
		/// </summary>
		public void AddJavaScriptInterfaces(FragmentActivity activity, WebView webView)
		{
			webView.AddJavascriptInterface (new ReadHtmlScriptInterface (_cardId), "HTMLOUT");
		}
	}

	/// <summary>
	/// Java object exposed to page JavaScript; Export maps the script call println to showHTML,
	/// which passes the HTML and the card id to the backend.
	/// </summary>
	class ReadHtmlScriptInterface : Java.Lang.Object
	{
		int _cardId;

		public ReadHtmlScriptInterface(int cardId)
		{
			_cardId = cardId;
		}

		[JavascriptInterface, Export("println")]
		public void showHTML(string html)
		{
			LpBackend.Instance.OnHtmlLoadedOnAddReviewTripadvisorScreen (html, _cardId);
		}
	}

	/// <summary>
	/// Exposes showTimePicker to page JavaScript so the page can ask for a native time picker.
	/// </summary>
	class CallTimePickerScriptInterface : Java.Lang.Object
	{
		WebView _webView;
		FragmentActivity _activity;

		public CallTimePickerScriptInterface(FragmentActivity activity, WebView webView)
		{
			_activity = activity;
			_webView = webView;
		}

		[JavascriptInterface, Export]
		public void showTimePicker (string tag)
		{
			// The picker opens at the next hour and the current minute, so at 14:35 it shows
			// 15:35.
			var fragment = TimePickerFragment.NewInstance (BackendLibrary.Backend.EngineFolder.LpDateTime.Now.Hour + 1, BackendLibrary.Backend.EngineFolder.LpDateTime.Now.Minute, false);

			fragment.ValueSet += (sender, args) => {
				// Hour and minute are zero-padded to two digits, so 9 and 5 become "09:05".
				var formattedTime = (args.SelectedHour < 10 ? "0" + args.SelectedHour : "" + args.SelectedHour) + ":" + (args.SelectedMinute < 10 ? "0" + args.SelectedMinute : "" + args.SelectedMinute);
				// Post queues the LoadUrl call on the WebView's UI thread.
				_webView.Post(() => {
					_webView.LoadUrl("javascript: setTime(" + ToJsStringLiteral(tag) + ", \""+formattedTime+"\");");
				});
			};

			fragment.Show (_activity.SupportFragmentManager, "timePicker");
		}

		private static string ToJsStringLiteral(string value)
		{
			return JsonConvert.ToString(value ?? string.Empty).Replace("%", "\\u0025");
		}
	}
}
