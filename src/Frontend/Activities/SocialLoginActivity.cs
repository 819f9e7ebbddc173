/*
 * Offers the sign-in ways the partner allows and hides the others, plus a not-now button that
 * always goes to the main screen. A social network button records which network is in progress and
 * loads its authorization page in the embedded web view. The nested client checks each url the
 * page moves to. Once a url carries an access token, the token is read according to that network
 * and passed with the optional e-mail to the backend, which loads the profile. NoHistory keeps
 * this activity out of the back stack once it is left.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.SocialNetworks;
using BackendLibrary.SocialNetworks.Facebook;
using BackendLibrary.SocialNetworks.Vkontakte;
using BackendLibrary.Utils.i18n;
using AuthType = BackendLibrary.Backend.ModelFolder.PartnerInfo.AuthType;

namespace Frontend.Activities
{
	/// <summary>
	/// Sign-in with the partner's ways (social networks, phone, e-mail) to fill in the profile:
	/// a network's sign-in page opens in the web view and its token goes to the backend, which
	/// reads the profile and opens the main screen.
	/// </summary>
	[Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
	public class SocialLoginActivity : BaseActivity
	{
		public const string BackNavigationEnabledExtra = "BACK_NAVIGATION_ENABLED";

		private const string GoogleAuthorizeUri = "https://accounts.google.com/o/oauth2/v2/auth?client_id=YOUR_GOOGLE_CLIENT_ID&redirect_uri=https://www.google.com&response_type=token&scope=profile%20email";

		private bool _backNavigationEnabled;
		private WebView _webView;
		private SocialAccount.SocialNetworkType _signingInTo;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.activity_social_login);
			_backNavigationEnabled = Intent.GetBooleanExtra(BackNavigationEnabledExtra, false);
			SupportActionBar.Title = I18N.SOCIAL_LOGIN_HEADER;
			SupportActionBar.SetDisplayHomeAsUpEnabled(_backNavigationEnabled);

			FindViewById<TextView>(Resource.Id.header_text).Text = I18N.LOGIN_USING_HEADER;
			_webView = FindViewById<WebView>(Resource.Id.web_view);
			_webView.SetWebViewClient(new SignInWebViewClient(this));

			var authTypes = LpBackend.Instance.GetAuthTypes() ?? new List<AuthType>();
			SetUpButton(Resource.Id.vk_sign_in_button, authTypes.Contains(AuthType.Vk), I18N.SOCIAL_LOGIN_WITH_VK,
				() => OpenSignInPage(SocialAccount.SocialNetworkType.Vkontakte, VkontakteAuth.AuthorizeUri()));
			SetUpButton(Resource.Id.facebook_sign_in_button, authTypes.Contains(AuthType.Facebook), I18N.SOCIAL_LOGIN_WITH_FACEBOOK,
				() => OpenSignInPage(SocialAccount.SocialNetworkType.Facebook, FacebookAuth.AuthorizeUri()));
			SetUpButton(Resource.Id.google_sign_in_button, authTypes.Contains(AuthType.Google), I18N.SOCIAL_LOGIN_WITH_GOOGLE,
				() => OpenSignInPage(SocialAccount.SocialNetworkType.Google, Server.OutsideUrl(GoogleAuthorizeUri)));
			SetUpButton(Resource.Id.phone_sign_in_button, authTypes.Contains(AuthType.Phone), I18N.PHONE,
				() => LpBackend.Instance.Frontend.ShowExternalRegistrationStartScreen());
			SetUpButton(Resource.Id.email_sign_in_button, authTypes.Contains(AuthType.Email), I18N.SOCIAL_LOGIN_WITH_EMAIL,
				() => LpBackend.Instance.Frontend.ShowPersonalInfoScreen(_backNavigationEnabled, WhenShow.FirstLaunch));
			SetUpButton(Resource.Id.not_now_button, true, I18N.NOT_NOW, () => LpBackend.Instance.Frontend.ShowMainScreen());
		}

		private void SetUpButton(int id, bool visible, string text, Action action)
		{
			var button = FindViewById<Button>(id);
			button.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
			button.Text = text;
			button.Click += (sender, args) => action();
		}

		private void OpenSignInPage(SocialAccount.SocialNetworkType type, string url)
		{
			_signingInTo = type;
			_webView.Visibility = ViewStates.Visible;
			_webView.LoadUrl(url);
		}

		/// <summary>
		/// The sign-in page returned to a url with the token (after '#' or '?'): the backend reads
		/// the profile with it.
		/// </summary>
		private bool OnSignInPage(string url)
		{
			// Handles only a url with an access_token while a sign-in page is shown. Hiding the
			// web view below makes a second call for the same sign-in, from either callback,
			// return false, so the backend is called once.
			if (_webView.Visibility != ViewStates.Visible || url == null || !url.Contains("access_token="))
			{
				return false;
			}
			string token = null, email = null;
			switch (_signingInTo)
			{
				case SocialAccount.SocialNetworkType.Vkontakte:
					// The network's helper parses the url; if it fails, token and email stay null
					// and are passed on as such.
					if (VkontakteAuth.GetAccessToken(url))
					{
						token = LpBackend.Instance.VkontakteAccount.AccessToken;
						email = LpBackend.Instance.VkontakteAccount.Email;
					}
					break;
				case SocialAccount.SocialNetworkType.Facebook:
					if (FacebookAuth.GetAccessToken(url))
					{
						token = LpBackend.Instance.FacebookAccount.AccessToken;
						email = LpBackend.Instance.FacebookAccount.Email;
					}
					break;
				// Any other network, here Google, has its token read directly from the url
				// parameters.
				default:
					token = GetUrlParameter(url, "access_token");
					break;
			}
			_webView.Visibility = ViewStates.Gone;
			LpBackend.Instance.LoadPersonalDataFromSocialNetwork(_signingInTo, token, _backNavigationEnabled, email);
			return true;
		}

		private static string GetUrlParameter(string url, string name)
		{
			// Parameters start after the first '#' or '?', and both '&' and '#' split them. For
			// "x?a=1#access_token=t%20u" the pairs are "a=1" and "access_token=t%20u", and the
			// result is "t u". Without either mark, or without the name, the result is null.
			var start = url.IndexOfAny(new[] { '#', '?' });
			if (start < 0)
			{
				return null;
			}
			foreach (var pair in url.Substring(start + 1).Split('&', '#'))
			{
				// The ordinal prefix match includes '=', so a parameter such as access_token_x is
				// not taken for access_token.
				if (pair.StartsWith(name + "=", StringComparison.Ordinal))
				{
					return Uri.UnescapeDataString(pair.Substring(name.Length + 1));
				}
			}
			return null;
		}

		public override void OnBackPressed()
		{
			// Back first closes an open sign-in page. The screen itself is left only when back
			// navigation was enabled by the intent; otherwise back does nothing.
			if (_webView.Visibility == ViewStates.Visible)
			{
				_webView.Visibility = ViewStates.Gone;
				return;
			}
			if (_backNavigationEnabled)
			{
				base.OnBackPressed();
			}
		}

		public override ApplicationScreenType GetCurrentScreenType()
		{
			return ApplicationScreenType.SocialLoginScreen;
		}

		private class SignInWebViewClient : WebViewClient
		{
			private readonly SocialLoginActivity _activity;

			public SignInWebViewClient(SocialLoginActivity activity)
			{
				_activity = activity;
			}

			public override bool ShouldOverrideUrlLoading(WebView view, string url)
			{
				// Returning true for a handled token url stops the web view from loading it; other
				// urls load as usual.
				return _activity.OnSignInPage(url) || base.ShouldOverrideUrlLoading(view, url);
			}

			public override void OnPageFinished(WebView view, string url)
			{
				base.OnPageFinished(view, url);
				// Also checked when a page finishes, so a token url is caught even when it loads
				// without a ShouldOverrideUrlLoading call.
				_activity.OnSignInPage(url);
			}
		}
	}
}
