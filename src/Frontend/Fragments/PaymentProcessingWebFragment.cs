/*
 * Full-screen, frameless dialog that shows an HTML payment page in a WebView and closes itself
 * when the backend says a finished page ends the payment flow. NewInstance puts the HTML and the
 * remember-card flag into the arguments, and OnCreate reads them. OnCreateView builds the toolbar
 * and WebView, and OnStart loads the page with caching off.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Webkit;
using BackendLibrary;
using Android.Support.V7.Widget;
using Android.Graphics;
using Android.Widget;

namespace Frontend.Fragments
{
    public class PaymentProcessingWebFragment : Utils.SafeDialogFragment
    {
        string _html;
        bool _needToRememberCard;
        WebView _webView;
        MyWebViewClient _webViewClient;

		/// <summary>
		/// A Java.Lang.Object subclass so it can be handed to Android as a Java click listener; it
		/// closes the dialog it was given.
		/// </summary>
		public class WebViewDialognavigationOnClickListener : Java.Lang.Object, Android.Views.View.IOnClickListener
		{
			Dialog dialog;
			public WebViewDialognavigationOnClickListener(Dialog dialog)
			{
				this.dialog = dialog;
			}
			public void OnClick(View v)
			{
				this.dialog.Dismiss();
			}
		}

        public static PaymentProcessingWebFragment NewInstance(string html, bool needToRememberCard)
        {
            PaymentProcessingWebFragment fragment = new PaymentProcessingWebFragment();

            Bundle args = new Bundle();

            args.PutString("PAGE_CONTENT", html);
            args.PutBoolean("NEED_TO_REMEMBER_CARD", needToRememberCard);

            fragment.Arguments = args;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Must run in OnCreate, before the dialog is built, for the frameless style to apply.
            SetStyle(DialogFragment.StyleNoFrame, global::Android.Resource.Style.ThemeBlackNoTitleBar);

            _html = Arguments.GetString("PAGE_CONTENT");

            _needToRememberCard = Arguments.GetBoolean("NEED_TO_REMEMBER_CARD");
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.WebViewDialog_v1, null);

            var toolbar = v.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            var progress = v.FindViewById<ProgressBar>(Resource.Id.progressBar);

            var pParams = progress.LayoutParameters;

            // The close icon is tinted to the toolbar colour with SrcIn, which keeps the icon's
            // shape and replaces its colours.
            var toolbarImage = Resources.GetDrawable(Resource.Drawable.close__6_);
            toolbarImage.SetColorFilter(Resources.GetColor(Resource.Color.CSToolbarSectionNormal), PorterDuff.Mode.SrcIn);
            toolbar.NavigationIcon = toolbarImage;

			// The dialog already exists here, since a DialogFragment creates it before its view.
			toolbar.SetNavigationOnClickListener(new WebViewDialognavigationOnClickListener(this.Dialog));

            _webView = v.FindViewById<WebView>(Resource.Id.webview);
            _webView.Settings.JavaScriptEnabled = true;

            // The client gets the inflated view so it can hide the progress bar when a page
            // finishes.
            _webViewClient = new MyWebViewClient(_needToRememberCard, this, v);
            _webView.SetWebViewClient(_webViewClient);

			Dialog.Window.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Transparent));
            return v;
        }

        public override void OnStart()
        {
            base.OnStart();

            // Caching is turned off and cleared before each load, and the page is reloaded every
            // time the fragment starts again.
            _webView.Settings.SetAppCacheEnabled(false);
            _webView.Settings.CacheMode = Android.Webkit.CacheModes.NoCache;

            _webView.ClearCache(true);

            _webView.LoadDataWithBaseURL("", _html, "text/html", "UTF-8", "");
        }

        public class MyWebViewClient : WebViewClient
        {
            bool _needToRememberCard;
            PaymentProcessingWebFragment _dialog;

            readonly View _view;

            public MyWebViewClient(bool needToRememberCard, PaymentProcessingWebFragment dialog, View view)
            {
                this._needToRememberCard = needToRememberCard;
                this._dialog = dialog;
                _view = view;
            }

            /// <summary>
            /// Runs for each page that finishes loading, including pages reached from the first
            /// one.
            /// </summary>
            public override void OnPageFinished(WebView view, String url)
            {
                base.OnPageFinished(view, url);

                _view.FindViewById<ProgressBar>(Resource.Id.progressBar).Visibility = ViewStates.Gone;

                // The backend sees every finished URL together with the remember-card flag; a true
                // result closes the dialog.
                if (LpBackend.Instance.OnNavigationEventAtPaymentProcessingWebPage(url, _needToRememberCard))
                {
                    _dialog.Dismiss();
                }
            }
        }
    }
}
