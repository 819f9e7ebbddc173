/*
 * Shows a Facebook like button for a follow-group card's page, with the card's preview image and
 * text. The like flow returns through OnActivityResult, which only records whether the page was
 * liked or whether the Facebook result was missing. OnResumeFragments, which runs after that
 * result is delivered, then acts on those flags. It shows an internet or install-app message, or
 * tells the backend about the like, and clears each flag once it is handled.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;
using Frontend.Helpers;
using Java.IO;
using Java.Lang;
using Newtonsoft.Json;
using Xamarin.Facebook;
using Xamarin.Facebook.Share.Model;
using Xamarin.Facebook.Share.Widget;
using Environment = Android.OS.Environment;
using FacebookException = Xamarin.Facebook.FacebookException;
using File = Java.IO.File;
using LikeView = Xamarin.Facebook.Share.Widget.LikeView;

namespace Frontend.Activities
{
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class LikeFacebookActivity : BaseActivity
    {
        /// <summary>
        /// Set only when the CARD_ID extra refers to a FollowGroupFacebookCard.
        /// </summary>
        FollowGroupFacebookCard _card;
        ImageView _backgroundImageView;
        int _cardId = -1;
        ICallbackManager callbackManager;
        /// <summary>
        /// Set when Facebook returns no result bundle, and cleared once the install-app message is
        /// shown.
        /// </summary>
        bool _facebookCrashed = false;
        /// <summary>
        /// Taken from the Facebook result and consumed by the next online resume.
        /// </summary>
        bool _isLiked; 

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_like_facebook);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _cardId = Intent.GetIntExtra("CARD_ID", -1);
            // Null for a missing or non-Facebook card; the screen is closed in that case.
            _card = BackendLibrary.LpBackend.Instance.GetCard(_cardId) as FollowGroupFacebookCard;
            if (_card == null)
            {
                Finish();
                return;
            }

            _facebookCrashed = false;
            _isLiked = false;

            _backgroundImageView = FindViewById<ImageView>(Resource.Id.background_image);
            // The background is filled only when the preview image is already loaded and the
            // layout has the ImageView.
            if (_card.PreviewImage.IsLoaded() && _backgroundImageView != null)
                LoadLPImage(_backgroundImageView, _card.PreviewImage, Consts.ImageTypesToLoad.ImageView);

            var titleTextView = FindViewById<TextView>(Resource.Id.title_text);
            var descriptionTextView = FindViewById<TextView>(Resource.Id.description_text);

            titleTextView.Text = _card.PreviewText;
            descriptionTextView.Text = I18N.FACEBOOK_LIKE_DO_LIKE;

            //Кнопка для запуска лайка станицы Facebook
            LikeView likeView = (LikeView)FindViewById(Resource.Id.like_view);
            likeView.SetForegroundColor(0x550000);
            likeView.SetLikeViewStyle(LikeView.Style.Button);
            likeView.SetAuxiliaryViewPosition(LikeView.AuxiliaryViewPosition.Inline);
            // The like target is the page URL built from the card's group id.
            likeView.SetObjectIdAndType("https://www.facebook.com/" + _card.GroupId, LikeView.ObjectType.Page);
            callbackManager = CallbackManagerFactory.Create();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            try
            {
                _canShowDialog = true;
                // The like outcome is read from the platform result bundle. Any exception here is
                // logged and ignored, leaving both flags unchanged.
                var bundle = data.Extras.GetBundle("com.facebook.platform.protocol.RESULT_ARGS");
                if (bundle != null) _isLiked = bundle.GetBoolean("object_is_liked");
                else
                {
                    LpLogger.LOG_W("Facebook bundle in OnActivityResult is null. Facebook SDK may be crashed.", null, null);
                    _facebookCrashed = true;
                }
                callbackManager.OnActivityResult(requestCode, (int)resultCode, data);
            }
            catch (System.Exception e)
            {
                Android.Util.Log.Error("[IPL]", "Error " + e);
            }
        }

        protected override void OnResumeFragments()
        {
            base.OnResumeFragments();
            // When offline, the method returns before checking the flags, so a pending like or
            // crash is kept for a later resume that happens online.
            if (!IsOnline())
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue,
                    I18N.INET_REQUIRED_TO_CONTINUE, null);
                return;
            }
            if (_facebookCrashed)
            {
                _facebookCrashed = false;
                ApplicationMessage.CreateOkMessage(MessageLogicType.LikeFacebookFailedInstallApp,
                        I18N.LIKE_FACEBOOK_INSTALL_OFFICIAL_APP, null);
            }
            if (_isLiked)
            {
                _isLiked = false;
                // Clearing the flag first means one detected like reaches the backend only once.
                BackendLibrary.LpBackend.Instance.OnLikeFacebookDetected();
            }
        }

        /// <summary>
        /// True only when an active network exists and is connected or still connecting.
        /// </summary>
        private bool IsOnline()
        {
            var connectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
            NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;
            return (activeConnection != null) && activeConnection.IsConnectedOrConnecting;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The up arrow closes this screen, as no parent activity is declared for it.
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

    }
}
