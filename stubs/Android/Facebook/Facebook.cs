// Stand-in of Xamarin.Facebook: no Facebook account on the device; Facebook screens answer through the stand-in FacebookActivity, cancelled unless a test set an AccessToken (a Like asks the server's Facebook stand-in).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Xamarin.Facebook
{
    public sealed class FacebookSdk : Java.Lang.Object
    {
        /// <summary>
        /// This does nothing with the context, while the real SDK sets itself up from it before its
        /// other classes are used.
        /// </summary>
        public static void SdkInitialize(Context applicationContext)
        {
        }
    }

    public class Constants : Java.Lang.Object
    {
    }

    public class FacebookException : Java.Lang.RuntimeException
    {
        public FacebookException(string message) : base(message)
        {
        }
    }

    public sealed class AccessToken : Java.Lang.Object
    {
        public AccessToken(string accessToken, string applicationId, string userId)
        {
            Token = accessToken;
            ApplicationId = applicationId;
            UserId = userId;
        }

        // Set by a test to stand for a signed-in Facebook user; null means nobody is signed in.
        public static AccessToken CurrentAccessToken { get; set; }

        public string Token { get; }

        public string ApplicationId { get; }

        public string UserId { get; }
    }

    public interface IFacebookCallback : IJavaObject
    {
        void OnCancel();

        void OnError(FacebookException error);

        void OnSuccess(Java.Lang.Object result);
    }

    public interface ICallbackManager : IJavaObject
    {
        bool OnActivityResult(int requestCode, int resultCode, Intent data);
    }

    public static class CallbackManagerFactory
    {
        public static ICallbackManager Create()
        {
            return new CallbackManagerImpl();
        }
    }

    internal sealed class CallbackManagerImpl : Java.Lang.Object, ICallbackManager
    {
        private readonly Dictionary<int, Action<int, Intent>> _callbacks = new Dictionary<int, Action<int, Intent>>();

        internal void Register(int requestCode, Action<int, Intent> callback)
        {
            _callbacks[requestCode] = callback;
        }

        public bool OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (_callbacks.TryGetValue(requestCode, out var callback))
            {
                callback(resultCode, data);
                return true;
            }
            return false;
        }
    }

    // What a Facebook dialog answers on this device: it closes at once with the outcome the AccessToken allows.
    public sealed class FacebookActivity : Activity
    {
        internal const string ExtraAction = "com.facebook.stand_in.ACTION";
        internal const string ActionLike = "like";
        internal const string ActionShare = "share";
        internal const string ResultArgs = "com.facebook.platform.protocol.RESULT_ARGS";
        internal const int RequestCodeShare = 64207;
        internal const int RequestCodeLike = 64210;

        internal static void Start(Activity from, string action, int requestCode, Bundle args)
        {
            var intent = new Intent(from, typeof(FacebookActivity));
            intent.PutExtra(ExtraAction, action);
            if (args != null)
            {
                intent.PutExtras(args);
            }
            from.StartActivityForResult(intent, requestCode);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var token = AccessToken.CurrentAccessToken;
            var liked = false;
            var data = new Intent();
            var result = new Bundle();
            switch (Intent.GetStringExtra(ExtraAction))
            {
                case ActionLike:
                    liked = token != null || LikedOnFacebook(Intent.GetStringExtra("object_id"));
                    result.PutBoolean("object_is_liked", liked);
                    break;
                case ActionShare:
                    if (token != null)
                    {
                        result.PutString("completionGesture", "post");
                        result.PutString("postId", token.UserId + "_" + Guid.NewGuid().ToString("N").Substring(0, 16));
                    }
                    break;
            }
            data.PutExtra(ResultArgs, result);
            SetResult(token != null || liked ? Result.Ok : Result.Canceled, data);
            Finish();
        }

        // The Like dialog signs the person in on the server's Facebook stand-in and reads whether they like the page (only a test sets that there).
        private static bool LikedOnFacebook(string objectId)
        {
            var outside = Android.Webkit.WebView.OutsideBase;
            if (outside == null || string.IsNullOrEmpty(objectId))
            {
                return false;
            }
            try
            {
                using (var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
                {
                    var signIn = http.PostAsync(outside + "/www.facebook.com/dialog/oauth?response_type=token&redirect_uri=" + Uri.EscapeDataString("fbconnect://success"), new StringContent("")).Result;
                    var accessToken = Regex.Match(signIn.Headers.Location?.ToString() ?? "", "access_token=([^&]+)").Groups[1].Value;
                    if (accessToken.Length == 0)
                    {
                        return false;
                    }
                    var groups = http.GetStringAsync(outside + "/graph.facebook.com/me/groups?access_token=" + Uri.EscapeDataString(accessToken)).Result;
                    var page = objectId.TrimEnd('/').Substring(objectId.TrimEnd('/').LastIndexOf('/') + 1);
                    return Regex.IsMatch(groups, "\"id\"\\s*:\\s*\"" + Regex.Escape(page) + "\"");
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
