// Stand-in of Xamarin.Facebook.Share (Model, Widget): link contents, the share dialog and the Like button, answered by the stand-in FacebookActivity.
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;

namespace Xamarin.Facebook.Share
{
    public class SharerResult : Java.Lang.Object
    {
        internal SharerResult(string postId)
        {
            PostId = postId;
        }

        public string PostId { get; }
    }
}

namespace Xamarin.Facebook.Share.Model
{
    public abstract class ShareContent : Java.Lang.Object
    {
        public Android.Net.Uri ContentUrl { get; internal set; }

        public abstract class Builder : Java.Lang.Object
        {
            internal Android.Net.Uri Url;

            public Builder SetContentUrl(Android.Net.Uri contentUrl)
            {
                Url = contentUrl;
                return this;
            }
        }
    }

    public sealed class ShareLinkContent : ShareContent
    {
        public string ContentTitle { get; private set; }

        public string ContentDescription { get; private set; }

        public new sealed class Builder : ShareContent.Builder
        {
            private string _title;
            private string _description;

            public Builder SetContentTitle(string contentTitle)
            {
                _title = contentTitle;
                return this;
            }

            public Builder SetContentDescription(string contentDescription)
            {
                _description = contentDescription;
                return this;
            }

            public ShareLinkContent Build()
            {
                return new ShareLinkContent { ContentTitle = _title, ContentDescription = _description, ContentUrl = Url };
            }
        }
    }
}

namespace Xamarin.Facebook.Share.Widget
{
    using Xamarin.Facebook.Share.Model;

    public sealed class ShareDialog : Java.Lang.Object
    {
        private readonly Activity _activity;

        public ShareDialog(Activity activity)
        {
            _activity = activity;
        }

        // Link contents can always be shown (the web dialog needs no Facebook app).
        public static bool CanShow(Java.Lang.Class contentType)
        {
            return contentType != null && contentType.SimpleName == nameof(ShareLinkContent);
        }

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback)
        {
            ((CallbackManagerImpl)callbackManager).Register(FacebookActivity.RequestCodeShare, (resultCode, data) =>
            {
                var result = data?.Extras?.GetBundle(FacebookActivity.ResultArgs);
                if (resultCode == (int)Result.Ok && result != null && result.ContainsKey("postId"))
                {
                    callback.OnSuccess(new SharerResult(result.GetString("postId")));
                }
                else
                {
                    callback.OnCancel();
                }
            });
        }

        public void Show(Java.Lang.Object content)
        {
            var args = new Bundle();
            if (content is ShareLinkContent link)
            {
                args.PutString("title", link.ContentTitle);
                args.PutString("description", link.ContentDescription);
                args.PutString("link", link.ContentUrl?.ToString());
            }
            FacebookActivity.Start(_activity, FacebookActivity.ActionShare, FacebookActivity.RequestCodeShare, args);
        }
    }

    public class LikeView : FrameLayout
    {
        private string _objectId;

        public LikeView(Context context) : this(context, null)
        {
        }

        public LikeView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Click += (sender, args) => Like();
        }

        /// <summary>
        /// This, SetLikeViewStyle and SetAuxiliaryViewPosition ignore their argument and change
        /// nothing, while the SDK's LikeView redraws with the new colour, style or position.
        /// </summary>
        public void SetForegroundColor(int foregroundColor)
        {
        }

        public void SetLikeViewStyle(Style likeViewStyle)
        {
        }

        public void SetAuxiliaryViewPosition(AuxiliaryViewPosition auxiliaryViewPosition)
        {
        }

        /// <summary>
        /// The object type is ignored and only the id is kept, while the SDK's LikeView uses both.
        /// </summary>
        public void SetObjectIdAndType(string objectId, ObjectType objectType)
        {
            _objectId = objectId;
        }

        private void Like()
        {
            if (_objectId == null || !(Context is Activity activity))
            {
                return;
            }
            var args = new Bundle();
            args.PutString("object_id", _objectId);
            FacebookActivity.Start(activity, FacebookActivity.ActionLike, FacebookActivity.RequestCodeLike, args);
        }

        protected internal override string DescribeState()
        {
            var state = base.DescribeState();
            var like = "[Like " + (_objectId ?? "") + "]";
            return string.IsNullOrEmpty(state) ? like : state + " " + like;
        }

        /// <summary>
        /// Only Button exists here, while the SDK's LikeView style also has Standard and BoxCount.
        /// </summary>
        public sealed class Style : Java.Lang.Object
        {
            private Style()
            {
            }

            public static Style Button { get; } = new Style();
        }

        public sealed class AuxiliaryViewPosition : Java.Lang.Object
        {
            private AuxiliaryViewPosition()
            {
            }

            public static AuxiliaryViewPosition Inline { get; } = new AuxiliaryViewPosition();
        }

        public sealed class ObjectType : Java.Lang.Object
        {
            private ObjectType()
            {
            }

            public static ObjectType Page { get; } = new ObjectType();
        }
    }
}
