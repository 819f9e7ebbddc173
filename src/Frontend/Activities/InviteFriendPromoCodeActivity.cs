/*
 * Shows the user's invite-friend promo code with a QR code of the card's link, plus a row of share
 * buttons that pulse one at a time. OnCreate reads the card, fills the promo panel and calls
 * FilterSocialNetworks, which builds _availableNetworks. It then inflates one button per entry and
 * collects the buttons in _viewsToAnimate, which ButtonPulseAnimation picks from at random. The
 * last share button swaps the promo panel for the main layout, and OnBackPressed swaps them back.
 * Facebook share results come back through OnActivityResult to the callback manager, which reports
 * to the IFacebookCallback methods at the end.
 */
using System;
using SocialNetworkType = BackendLibrary.SocialNetworks.SocialAccount.SocialNetworkType;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.Utils.QRCode;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;
using Frontend.Helpers;
using Xamarin.Facebook;
using Xamarin.Facebook.Share.Widget;
using Xamarin.Facebook.Share.Model;
using Android.Support.V4.Content;
using Android.Graphics;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;

namespace Frontend.Activities
{
    /// <summary>
    /// Portrait only and single-top, so relaunching while this screen is on top reuses it. Up
    /// navigation returns to the description activity, which the MetaData attribute below also
    /// declares for the support library.
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait, ParentActivity = typeof(InviteFriendDescriptionActivity))]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "frontend.activities.InviteFriendDescriptionActivity")]
    public class InviteFriendPromoCodeActivity : BaseActivity, IFacebookCallback
    {
        /// <summary>
        /// Pairs a button's icon text, click action and background drawable resource, so OnCreate
        /// can build buttons without knowing which network each one is for.
        /// </summary>
        public class SocialNetworkRepresentation
        {
            private readonly int _background;
            private readonly EventHandler _onClickHandler;
            private readonly string _symbol;

            public SocialNetworkRepresentation(string symbol, EventHandler onClickHandler, int background)
            {
                _symbol = symbol;
                _onClickHandler = onClickHandler;
                _background = background;
            }

            public string Symbol => _symbol;

            public EventHandler OnClickHandler => _onClickHandler;

            public int Background => _background;
        }

        /// <summary>
        /// Filled by FilterSocialNetworks in display order, and always ends with the generic share
        /// entry, so it is never empty after OnCreate.
        /// </summary>
        private List<SocialNetworkRepresentation> _availableNetworks;
        /// <summary>
        /// Null when the CARD_ID extra is missing or the card is not an InviteFriendCard.
        /// </summary>
        private BackendLibrary.Backend.ModelFolder.Cards.Coupons.InviteFriendCard _card;

        protected override void OnCreate(Bundle bundle)
        {   
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_invite_friend);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = I18N.NAVIGATION_SHARE_WITH_FRIEND;
            _callbackManager = CallbackManagerFactory.Create();
            // Start on the promo-code panel; the main layout is shown only after the generic share
            // button is pressed.
            FindViewById<ViewGroup>(Resource.Id.view_main_layout).Visibility = ViewStates.Gone;
            FindViewById<LinearLayout>(Resource.Id.card_promo_code).Visibility = ViewStates.Visible;

            // Gives -1 when the intent carries no CARD_ID extra.
            int cardId = Intent.GetIntExtra("CARD_ID", -1);
            _card = BackendLibrary.LpBackend.Instance.GetCard(cardId) as InviteFriendCard;

            FindViewById<TextView>(Resource.Id.promo_code_title).Text = I18N.YOUR_PROMOCODE;
            FindViewById<TextView>(Resource.Id.promo_code).Text =
                BackendLibrary.LpBackend.Instance.InviteFriendPromoCode;
            // Codes shorter than six characters get their text size from the code_font_size
            // dimension instead of the layout's size.
            if (BackendLibrary.LpBackend.Instance.InviteFriendPromoCode.Length < 6)
            {
                FindViewById<TextView>(Resource.Id.promo_code).SetTextSize(Android.Util.ComplexUnitType.Px, Resources.GetDimensionPixelSize(Resource.Dimension.code_font_size));
            }

            FindViewById<TextView>(Resource.Id.text_qr_code).Text = I18N.SHARE_YOUR_PROMOCODE;
            ImageView imageView = FindViewById<ImageView>(Resource.Id.qr_code);
            // The card's QR link is turned into a bit matrix, converted to bytes and loaded into
            // the ImageView as a QR image.
            byte[] bitMap =
                LpFrontend.ConvertBitMatrixToByteArray(QRCodeGenerator.GenerateQrCodeBits(_card.QrCodeLink));
            LoadImage(imageView, bitMap, Consts.ImageTypesToLoad.QRcode);

            //Генерируем список возможных в данной карте и на данном устройстве социальных сетей
            FilterSocialNetworks(_card);

            // Holds each created button so the pulse animation can pick one at random.
            _viewsToAnimate = new List<View>();
            var box1 = FindViewById<LinearLayout>(Resource.Id.networks_box1);
            var box2 = FindViewById<LinearLayout>(Resource.Id.networks_box2);
            Typeface tf = FontsLoader.LoadTypeface(this, "icon_fonts.ttf");
            // Both rows start hidden, and a row is made visible only when a button lands in it, so
            // an empty second row takes no space.
            box1.Visibility = ViewStates.Gone;
            box2.Visibility = ViewStates.Gone;
            for (int i = 0; i < _availableNetworks.Count; i++)
            {
                // Three buttons go in the first row and the rest in the second, except with
                // exactly four, where all go in the first. For example, 5 entries give rows of 3
                // and 2, 4 give 4 and 0, and 6 give 3 and 3.
                var box = (i < 3 ? box1 : box2);
                if(_availableNetworks.Count == 4)
                    box = (i < 4 ? box1 : box2);
                box.Visibility = ViewStates.Visible;
                
                var network = _availableNetworks[i];
                // Inflated with the row as parent but not attached, so layout params come from the
                // row, and AddView attaches it below.
                var view = (LinearLayout)LayoutInflater.From(this).Inflate(Resource.Layout.partial_social_network_with_descr, box, false);
                var button = view.FindViewById<Button>(Resource.Id.button_social_network);

                button.Click += network.OnClickHandler;
                // The symbol is drawn with the icon font loaded above, not the default typeface.
                button.Text = network.Symbol;
                button.SetTypeface(tf, Android.Graphics.TypefaceStyle.Normal);
                // API level 16 added the Background setter; older devices use
                // SetBackgroundDrawable.
                if ((int)Build.VERSION.SdkInt >= 16)
                    button.Background = ContextCompat.GetDrawable(this, network.Background);
                else button.SetBackgroundDrawable(ContextCompat.GetDrawable(this, network.Background));

                _viewsToAnimate.Add(button);
                box.AddView(view);
            }
            // The SDK is initialised before the share dialog is created and registered with the
            // new callback manager, so share results reach OnSuccess, OnCancel and OnError.
            FacebookSdk.SdkInitialize(Android.App.Application.Context);
            _callbackManager = CallbackManagerFactory.Create();
            _shareDialog = new ShareDialog(this);
            _shareDialog.RegisterCallback(_callbackManager, this);
            // Needs _viewsToAnimate filled by the loop above.
            ButtonPulseAnimation();
        }

        /// <summary>
        /// Shares a link through the Facebook share dialog created in OnCreate, and does nothing
        /// when the dialog cannot show link content. Null or empty arguments are left out of the
        /// content rather than set as blanks.
        /// </summary>
        public void PostMessageToFacebook(string title, string contentUrl, string contentDescription)
        {
           
            if (ShareDialog.CanShow(Java.Lang.Class.FromType(typeof(ShareLinkContent))))
            {
                ShareLinkContent.Builder builder = new ShareLinkContent.Builder();
                if (!string.IsNullOrEmpty(title))
                {
                    builder.SetContentTitle(title);
                }
                if (!string.IsNullOrEmpty(contentUrl))
                {
                    builder.SetContentUrl(Android.Net.Uri.Parse(contentUrl));
                }

                if (!string.IsNullOrEmpty(contentDescription))
                {
                    builder.SetContentDescription(contentDescription);
                }

                ShareLinkContent content = builder.Build();
                _shareDialog.Show(content);
            }
        }
        ICallbackManager _callbackManager;
        private ShareDialog _shareDialog;
        private List<View> _viewsToAnimate;

        /// <summary>
        /// Forwards every result to the Facebook callback manager; without this the share dialog's
        /// outcome never reaches the callback methods.
        /// </summary>
        protected override void OnActivityResult(int requestCode, 
                                                 [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            _callbackManager.OnActivityResult(requestCode, (int)resultCode, data);
        }

        /// <summary>
        /// Maps each network type on the card to a button in the card's order and skips types with
        /// no case. Each handler captures the card's Id and reports the tap to the backend. A
        /// repeated type gives a repeated button.
        /// </summary>
        private void FilterSocialNetworks(BackendLibrary.Backend.ModelFolder.Cards.Coupons.InviteFriendCard card)
        {
            _availableNetworks = new List<SocialNetworkRepresentation>();
            foreach (var socialNetworkType in card.NetworkList)
            {
                switch (socialNetworkType)
                {
                    case SocialNetworkType.Facebook:
                        _availableNetworks.Add(new SocialNetworkRepresentation(
                            "U", (sender, args) => BackendLibrary.LpBackend.Instance.OnClickedSocialNetworkButtonOnInviteFriendScreen(SocialNetworkType.Facebook, card.Id), Resource.Drawable.button_social_facebook));
                        break;
                    case SocialNetworkType.Vkontakte:
                        _availableNetworks.Add(new SocialNetworkRepresentation(
                            "T", (sender, args) => BackendLibrary.LpBackend.Instance.OnClickedSocialNetworkButtonOnInviteFriendScreen(SocialNetworkType.Vkontakte, card.Id), Resource.Drawable.button_social_vk));
                        break;
                    case SocialNetworkType.Odnoklassniki:
                        _availableNetworks.Add(new SocialNetworkRepresentation(
                            "a", (sender, args) => BackendLibrary.LpBackend.Instance.OnClickedSocialNetworkButtonOnInviteFriendScreen(SocialNetworkType.Odnoklassniki, card.Id), Resource.Drawable.button_social_ok));
                        break;
                    case SocialNetworkType.Twitter:
                        _availableNetworks.Add(new SocialNetworkRepresentation(
                            "X", (sender, args) => BackendLibrary.LpBackend.Instance.OnClickedSocialNetworkButtonOnInviteFriendScreen(SocialNetworkType.Twitter, card.Id), Resource.Drawable.button_social_twitter));
                        break;
                }
            }

            //Отдельно добавляем кнопку отправки смс. Если у пользователя на устройстве, не установлено приложений для отправки смс, не отображаем эту кнопку.
            var smsIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("sms: "));
            // The SMS intent is only probed through the package manager here and is never started.
            smsIntent.PutExtra("sms_body", "");
            if (PackageManager.QueryIntentActivities(smsIntent, 0).Count > 0)
            {
                _availableNetworks.Add(new SocialNetworkRepresentation(
                     "Y", (sender, args) => BackendLibrary.LpBackend.Instance.OnClickedSendSmsOnInviteFriendScreen(card.Id), Resource.Drawable.button_send_sms));
            }

            // Always added last, so at least one button exists for the random pulse. Its handler
            // hides the back button and the promo panel and shows the main layout, which
            // OnBackPressed undoes.
            _availableNetworks.Add(new SocialNetworkRepresentation(
                     "Z", (sender, args) => { FindViewById(Resource.Id.button_back).Visibility = ViewStates.Gone;
                         FindViewById<ViewGroup>(Resource.Id.card_promo_code).Visibility = ViewStates.Gone; FindViewById<ViewGroup>(Resource.Id.view_main_layout).Visibility = ViewStates.Visible; }, Resource.Drawable.button_other_share));
        }

        /// <summary>
        /// When the main layout is showing, back restores the promo panel and back button instead
        /// of leaving the screen.
        /// </summary>
        public override void OnBackPressed()
        {
            if (FindViewById<ViewGroup>(Resource.Id.view_main_layout).Visibility == ViewStates.Visible)
            {
                FindViewById(Resource.Id.button_back).Visibility = ViewStates.Visible;
                FindViewById<ViewGroup>(Resource.Id.view_main_layout).Visibility = ViewStates.Gone;
                FindViewById<ViewGroup>(Resource.Id.card_promo_code).Visibility = ViewStates.Visible;
            }
            else base.OnBackPressed();
        }

        /// <summary>
        /// Runs an endless cycle on one random button: grow to 1.06 over 100 ms, return over 100
        /// ms, grow to 1.08 over 100 ms, return over 200 ms, then hold at normal size for 2000 ms,
        /// about 2.5 s per cycle. Each scale is about the button's centre, and FillAfter keeps the
        /// end scale between steps.
        /// </summary>
        private void ButtonPulseAnimation()
        {
            var buttonToAnimate = GetRandomView();

            var pulse1 = new ScaleAnimation(1.0f, 1.06f, 1.0f, 1.06f, Android.Views.Animations.Dimension.RelativeToSelf, 0.5f,
                Android.Views.Animations.Dimension.RelativeToSelf,
                0.5f) { Duration = 100, FillAfter = true };

            var pulse11 = new ScaleAnimation(1.06f, 1.0f, 1.06f, 1.0f, Android.Views.Animations.Dimension.RelativeToSelf, 0.5f,
                Android.Views.Animations.Dimension.RelativeToSelf,
                0.5f) { Duration = 100, FillAfter = true };

            var pulse2 = new ScaleAnimation(1.0f, 1.08f, 1.0f, 1.08f, Android.Views.Animations.Dimension.RelativeToSelf, 0.5f,
                Android.Views.Animations.Dimension.RelativeToSelf,
                0.5f) { Duration = 100, FillAfter = true };

            var pulse22 = new ScaleAnimation(1.08f, 1.0f, 1.08f, 1.0f, Android.Views.Animations.Dimension.RelativeToSelf, 0.5f,
                Android.Views.Animations.Dimension.RelativeToSelf,
                0.5f) { Duration = 200, FillAfter = true };

            var nothing = new ScaleAnimation(1.0f, 1.0f, 1.0f, 1.0f, Android.Views.Animations.Dimension.RelativeToSelf, 0.5f,
                Android.Views.Animations.Dimension.RelativeToSelf,
                0.5f) { Duration = 2000, FillAfter = true };


            pulse1.AnimationEnd += (sender, args) =>
            {
                buttonToAnimate.StartAnimation(pulse11);
            };

            pulse11.AnimationEnd += (sender, args) =>
            {
                buttonToAnimate.StartAnimation(pulse2);
            };

            pulse2.AnimationEnd += (sender, args) =>
            {
                buttonToAnimate.StartAnimation(pulse22);
            };

            pulse22.AnimationEnd += (sender, args) =>
            {
                buttonToAnimate.StartAnimation(nothing);
            };
            // Each handler starts the next step on buttonToAnimate. Because the lambdas share that
            // captured variable, reassigning it here sends the whole next cycle to the newly
            // picked button.
            nothing.AnimationEnd += (sender, args) =>
            {
                nothing.Cancel();
                buttonToAnimate = GetRandomView();
                buttonToAnimate.StartAnimation(pulse1);
            };


            buttonToAnimate.StartAnimation(pulse1);
        }

        /// <summary>
        /// The upper bound of Next is exclusive, so the index runs from 0 to Count - 1. With three
        /// buttons it is 0, 1 or 2.
        /// </summary>
        private View GetRandomView()
        {
            var rnd = new Random();
            var index = rnd.Next(0, _viewsToAnimate.Count);
            return _viewsToAnimate[index];
        }

        /// <summary>
        /// The three callbacks below only log the share dialog's outcome under the "[FB]" tag.
        /// </summary>
        public void OnCancel()
        {
            Android.Util.Log.Debug("[FB]", "OnCancel()");
        }

        public void OnError(FacebookException p0)
        {
            Android.Util.Log.Debug("[FB]", "OnError()" + p0.Message);
        }

        public void OnSuccess(Java.Lang.Object p0)
        {
            Android.Util.Log.Debug("[FB]", "OnSuccess() " + p0);
        }
    }
}
