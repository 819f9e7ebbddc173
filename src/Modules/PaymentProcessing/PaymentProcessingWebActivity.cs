/*
 * Hosts a payment page in a WebView. The intent supplies either a URL or raw HTML, along with a
 * remember-card flag, and OnCreate loads the URL when one is given and the HTML otherwise. A
 * nested WebViewClient reports each finished page URL to the backend along with that flag. It
 * finishes the activity when the backend returns true, so the backend decides when the flow ends.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Utils.i18n;
using Frontend;
using Frontend.Fragments;

namespace Modules.PaymentProcessing
{
	[Activity(Theme = "@style/SyveTorTheme", LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class PaymentProcessingWebActivity : BaseActivity
	{
		private string _url;
		private string _html;
		private bool _needToRememberCard;
		private WebView _webView;
		private MyWebViewClient _webViewClient;


		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.activity_payment_processing_web_page);
			SupportActionBar.SetDisplayHomeAsUpEnabled (true);
			SupportActionBar.Title = I18N.PAYMENT;

			// This field is inherited from BaseActivity and is set to false for this screen.
			_showPointsAction = false;

			_html = Intent.GetStringExtra("PAGE_CONTENT");
			_url = Intent.GetStringExtra("PAGE_URL");
			// The flag defaults to true when the extra is absent.
			_needToRememberCard = Intent.GetBooleanExtra("NEED_TO_REMEMBER_CARD", true);

			_webView = FindViewById<WebView>(Resource.Id.card_browser);

			_webView.Settings.JavaScriptEnabled = true;
			_webViewClient = new MyWebViewClient (_needToRememberCard, this);
			_webView.SetWebViewClient (_webViewClient);
			_webView.Settings.SetAppCacheEnabled (false);
			_webView.Settings.CacheMode = CacheModes.NoCache;
			// With the cache disabled and cleared, the page is not served from earlier stored
			// copies.
			_webView.ClearCache (true);

			// A null, empty or whitespace-only URL selects the HTML extra instead.
			if(string.IsNullOrWhiteSpace(_url))
				_webView.LoadDataWithBaseURL("", _html, "text/html", "UTF-8", "");
			else
				_webView.LoadUrl(_url);
		}

		private class MyWebViewClient : WebViewClient
		{
			private bool _needToRememberCard;
			/// <summary>
			/// The client keeps the activity so that it can finish it from page callbacks.
			/// </summary>
			private PaymentProcessingWebActivity _dialog;
			private readonly View _view;

			public MyWebViewClient(bool needToRememberCard, PaymentProcessingWebActivity dialog)
			{
				_needToRememberCard = needToRememberCard;
				_dialog = dialog;
			}
				
			public override void OnPageFinished(WebView view, string url)
			{
				base.OnPageFinished(view, url);

				// This runs after each page load, and a true result ends the activity.
				if(LpBackend.Instance.OnNavigationEventAtPaymentProcessingWebPage (url, _needToRememberCard))
				{
					_dialog.Finish ();
				}
			}
		}

	}
}
