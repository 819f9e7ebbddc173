using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Webkit;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.SocialNetworks.Vkontakte;
using Frontend.Fragments;
using TorriDor.Modules.SocialNetworks.Instagram;
using Frontend.Helpers;

namespace Frontend.Fragments.WebViewDialogFragment
{
    /// <summary>
    /// What an in-app browser session is for; MyWebViewClient acts on page events by this type.
    /// </summary>
    public enum ActionType
    {
        VkPost,
        FbPost,
        TwPost,
        OkPost,
        TripAdvPost,
        FbLike,
        FollowInstagram,
        VkLike,
        ShowUrl,
        ActionFinished
    }
}

namespace Frontend
{
    /// <summary>
    /// In-app browser: loads the page given in its arguments and lets MyWebViewClient handle
    /// sign-in redirects, likes, posts and trigger cards. Hosted inline by WebViewActivity
    /// (ShowsDialog false); then closing "the dialog" closes that activity.
    /// </summary>
    public class WebViewDialogFragment : global::Utils.SafeDialogFragment
    {
        /// <summary>
        /// Argument keys besides those of Consts: the action type and the page loaded first.
        /// </summary>
        public const string ActionTypeKey = Consts.ScreenType;

        private WebView _webView;
        private MyWebViewClient _webViewClient;

        /// <summary>
        /// Arguments for one session: firstPageUrl is loaded at once, targetUrl is the page
        /// MyWebViewClient returns to after sign-in (the same for plain pages).
        /// </summary>
        public static Bundle CreateArguments(Fragments.WebViewDialogFragment.ActionType actionType, string firstPageUrl, string targetUrl,
            string message = null, int cardId = -1, bool isSecured = false)
        {
            var args = new Bundle();
            args.PutInt(ActionTypeKey, (int)actionType);
            args.PutString(Consts.PageUrl, firstPageUrl);
            args.PutString(Consts.MessageUrl, targetUrl);
            args.PutString(Consts.SocialPostMessage, message);
            args.PutInt(Consts.MessageCardId, cardId);
            args.PutBoolean(Consts.IsSecuredUrl, isSecured);
            return args;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.messagebox_web_view, container, false);

            var actionType = (Fragments.WebViewDialogFragment.ActionType)Arguments.GetInt(ActionTypeKey, (int)Fragments.WebViewDialogFragment.ActionType.ShowUrl);
            var targetUrl = Arguments.GetString(Consts.MessageUrl);
            var firstPageUrl = Arguments.GetString(Consts.PageUrl) ?? targetUrl;

            _webView = view.FindViewById<WebView>(Resource.Id.webview);
            _webView.Settings.JavaScriptEnabled = true;

            Dialog dialog = ShowsDialog ? Dialog : new HostActivityDialog(Activity);
            _webViewClient = new MyWebViewClient(actionType, Arguments.GetString(Consts.SocialPostMessage), targetUrl, view, dialog,
                Arguments.GetInt(Consts.MessageCardId, -1));
            _webView.SetWebViewClient(_webViewClient);
            _webView.AddJavascriptInterface(new CallTimePickerScriptInterface(Activity, _webView), "TIMEPICKER");
            _webViewClient.AddJavaScriptInterfaces(Activity, _webView);

            if (!string.IsNullOrEmpty(firstPageUrl))
            {
                _webView.LoadUrl(firstPageUrl);
            }

            return view;
        }

        /// <summary>
        /// Leaving the page of a group or follow card once signed in: whether the client joined is
        /// checked now (MyWebViewClient's flags tell that the page was shown signed in).
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            var card = BackendLibrary.LpBackend.Instance.GetCard(Arguments.GetInt(Consts.MessageCardId, -1));
            if (_webViewClient != null && _webViewClient.FlagCheckVkontakteLike && card is FollowGroupVkontakteCard)
            {
                var vkCard = (FollowGroupVkontakteCard)card;
                VkontakteLike.CheckUserJoinedVkontakte(vkCard.Link, vkCard.SuccessMessage, vkCard.Id, BackendLibrary.LpBackend.Instance.VkontakteAccount, true);
            }
            else if (_webViewClient != null && _webViewClient.FlagCheckInstagram && card is FollowInstagramCard)
            {
                InstagramUtils.CheckFollow((FollowInstagramCard)card);
            }
        }

        /// <summary>
        /// Stands for the dialog when the fragment is shown inside an activity: dismissing it
        /// finishes the activity.
        /// </summary>
        private class HostActivityDialog : Dialog
        {
            private readonly Activity _activity;

            public HostActivityDialog(Activity activity) : base(activity)
            {
                _activity = activity;
            }

            public override void Dismiss()
            {
                _activity.Finish();
            }
        }
    }
}
