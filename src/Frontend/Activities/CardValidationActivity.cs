/*
 * Shows the validation screen for one card, looked up by the integer "CARD_ID" intent extra. It
 * shows either a QR code image or a digital code with an optional one-minute countdown, along with
 * the card's title and description. The activity is a single-top, portrait-only screen with the
 * main screen as its parent. OnCreate reads the intent extras into fields and then calls
 * SetCardDescription and SetCodeType, which read those fields to pick the layout. It then resizes
 * the image area to fit above the measured bottom text panel. The Done button and the backend
 * callbacks in OnDestroy report each exit to LpBackend, and the branch taken depends on the card's
 * subtype.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.Utils.i18n;
using Frontend.Helpers;
using Frontend.Customviews;
using Android.Graphics;
using Android.Util;
using System;

namespace Frontend.Activities
{
    [Activity(Theme = "@style/SyveTorTheme", LaunchMode = LaunchMode.SingleTop,
        ScreenOrientation = ScreenOrientation.Portrait, ParentActivity = typeof (MainScreenActivity))]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "frontend.activities.MainScreenActivity")]
    public class CardValidationActivity : BaseActivity
    {
        private Card _card;
        /// <summary>
        /// Holds -1 when the intent has no "CARD_ID" extra; the same id is read again from the
        /// intent when Done is clicked.
        /// </summary>
        private int _cardId;
        /// <summary>
        /// Comes from the "NEED_TO_SHOW_QRCODE" extra and defaults to true; it chooses between the
        /// QR layout and the digital-code layout, and it also affects how Done exits.
        /// </summary>
        private bool _shouldShowQrCode;
        private ImageView _backgroundImageView = null;
        private ImageView _qrCodeContainer = null;
        private LinearLayout _digitalCodeContainer = null;
        /// <summary>
        /// A blank or null value means no digital code is shown on the QR layout, and it also
        /// disables the back key for presents.
        /// </summary>
        private string _digitalValidationCode;
        private BottomControlPanel _bottomControlPanel;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.validation);
            _cardId = Intent.GetIntExtra("CARD_ID", -1);
            _card = LpBackend.Instance.GetCard(_cardId);

            SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            SupportActionBar.Title = "";
            SupportActionBar.Hide();

            // These extras must be read before SetCardDescription and SetCodeType run, because
            // both methods rely on the fields.
            _shouldShowQrCode = Intent.GetBooleanExtra("NEED_TO_SHOW_QRCODE", true);
            _digitalValidationCode = Intent.GetStringExtra("DIGITAL_VALIDATION_CODE");
            _backgroundImageView = FindViewById<ImageView>(Resource.Id.validation_image);
            _digitalCodeContainer = FindViewById<LinearLayout>(Resource.Id.digital_code_container);
            _qrCodeContainer = FindViewById<ImageView>(Resource.Id.qr_code_container);
            _bottomControlPanel = FindViewById<BottomControlPanel>(Resource.Id.bottom_control_panel);

            FindViewById(Resource.Id.main_line).LayoutParameters.Height = GetUsableScreenHeightPx()/3*2;
            FindViewById<TextView>(Resource.Id.validation_card_preview_text).Visibility = ViewStates.Gone;

            // Descriptions are shown only for a Present in QR mode; in every other case only the
            // preview text is used as the title.
            if (_shouldShowQrCode && _card is Present)
            {
                string presentShortDescription = (_card as Present).ShortDescription;
                string presentLongDescription = (_card as Present).OfferDetails;
                SetCardDescription(_card.PreviewText, presentShortDescription, presentLongDescription);
            }
            else
            {
                SetCardDescription(_card.PreviewText, null, null);
            }

            SetCodeType();
            SetUpNavigationButton(I18N.DONE, ExitFromValidationScreen);


            // Layout pass: the usable height minus the bottom button height (zero when the panel
            // is hidden) leaves the room shared by the image area and the text panel, e.g. 1800 -
            // 150 = 1650 px.
            View bottomPanel = FindViewById(Resource.Id.validation_bottom_control_panel);
            int screenHeight = GetUsableScreenHeightPx();
            int bottomPanelHeightPx = _bottomControlPanel.Visibility == ViewStates.Visible
                ? Resources.GetDimensionPixelSize(Resource.Dimension.bottom_button_size)
                : 0;
            // The status bar height is kept at zero, so it takes nothing away from the total.
            int statusBarHeight = 0;
            var totalUsableScreenHeight = screenHeight - statusBarHeight - bottomPanelHeightPx;

            //Remeasuring bottom text container
            int bottomPanelWidthSpec = View.MeasureSpec.MakeMeasureSpec(GetScreenWidthPx(),
                MeasureSpecMode.Exactly);
            // A height spec of 0 is an UNSPECIFIED MeasureSpec, so the text panel reports its
            // natural height at full screen width before the image area is sized from it.
            bottomPanel.Measure(bottomPanelWidthSpec, 0);

            //Resizing top image container
            int mainLineHeightPx = totalUsableScreenHeight - bottomPanel.MeasuredHeight;
            FindViewById(Resource.Id.main_line).LayoutParameters.Height = mainLineHeightPx;

            var levContainerLayoutParams =
                (ViewGroup.MarginLayoutParams) FindViewById(Resource.Id.main_bottom_line).LayoutParameters;
            // The bottom line is pushed up by everything below the image area: 1800 - 1250 = 550
            // px in the example.
            levContainerLayoutParams.BottomMargin = screenHeight - mainLineHeightPx;

            var descriptionContainerLayout =
                FindViewById<DescriptionContainerLayout>(Resource.Id.validation_market_description_container);
            // Touch handling on the description container is turned off here, and scrolling is
            // handed to the ScrollView that it is linked to.
            descriptionContainerLayout.ShouldRespondOnTouch = false;
            var scrollView = FindViewById<ScrollView>(Resource.Id.validation_market_description_scroll_view);
            descriptionContainerLayout.SetUpScrollView(scrollView);
        }

        /// <summary>
        /// Fills the title and description area; the header image and its gradient are always
        /// hidden first.
        /// </summary>
        private void SetCardDescription(string presentName, string shortDescription, string longDescription)
        {
            FindViewById(Resource.Id.validation_image_header_container).Visibility = ViewStates.Gone;
            FindViewById(Resource.Id.validation_image_header_gradient).Visibility = ViewStates.Gone;
            FindViewById<TextView>(Resource.Id.validation_title_market).Text = presentName;

            DescriptionContainerLayout descriptionsContainer =
                FindViewById<DescriptionContainerLayout>(Resource.Id.validation_market_description_container);
            descriptionsContainer.Visibility = ViewStates.Visible;

            string safeDescription = "";

            // These four checks are mutually exclusive. With both parts present, short "A" and
            // long "B" give "<p>A</p>B". With only one part present, that part is used as it is.
            if (!String.IsNullOrEmpty(shortDescription) && !String.IsNullOrEmpty(longDescription))
            {
                safeDescription = "<p>" + shortDescription + "</p>" + longDescription;
            }
            if (!String.IsNullOrEmpty(shortDescription) && String.IsNullOrEmpty(longDescription))
            {
                safeDescription = shortDescription;
            }
            if (String.IsNullOrEmpty(shortDescription) && !String.IsNullOrEmpty(longDescription))
            {
                safeDescription = longDescription;
            }
            // When there is no description at all, the container is hidden and the title gets a
            // 16dp bottom margin in its place; SetText still runs with an empty string.
            if (String.IsNullOrEmpty(shortDescription) && String.IsNullOrEmpty(longDescription))
            {
                descriptionsContainer.Visibility = ViewStates.Gone;
                int marginBottomPx = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 16, Resources.DisplayMetrics);
                ViewGroup.MarginLayoutParams titleLayoutParams =
                    FindViewById(Resource.Id.validation_title_market)
                        .LayoutParameters as
                        ViewGroup.MarginLayoutParams;
                titleLayoutParams.BottomMargin = marginBottomPx;
            }
            if (String.IsNullOrEmpty(presentName))
            {
                FindViewById<TextView>(Resource.Id.validation_title_market).Visibility = ViewStates.Gone;
            }

            descriptionsContainer.SetText(safeDescription);
        }

        /// <summary>
        /// Sets up the bottom panel as a single centred action button with its count selector and
        /// price hidden. The panel is hidden only when both the text and the handler are null.
        /// </summary>
        private void SetUpNavigationButton(string actionButtonText,
            System.EventHandler buttonAction)
        {
            _bottomControlPanel.CountSelector.Visibility = ViewStates.Gone;
            if (actionButtonText == null && buttonAction == null)
                _bottomControlPanel.Visibility = ViewStates.Gone;
            else
                _bottomControlPanel.Visibility = ViewStates.Visible;

            var actionText = _bottomControlPanel.ActionText;
            actionText.Text = actionButtonText;
            actionText.Gravity = GravityFlags.Center;

            _bottomControlPanel.PriceText.Visibility = ViewStates.Gone;
            _bottomControlPanel.PriceCoin.Visibility = ViewStates.Gone;

            // The handler is added with +=, so each call attaches one more handler; OnCreate calls
            // this once.
            _bottomControlPanel.ActionButton.Click += buttonAction;
        }

        /// <summary>
        /// The back key closes the screen only for a Present that has a non-blank digital code and
        /// is not a card for points. For every other card the press is ignored, and the user must
        /// leave through Done.
        /// </summary>
        public override void OnBackPressed()
        {
            if ((_card is Present) && !string.IsNullOrWhiteSpace(_digitalValidationCode) && !(_card as Present).IsCardForPoints())
            {
                base.OnBackPressed();
            }
        }

        private void SetCodeType()
        {
            // QR mode first shows the plain QR image. If the card is a Present with a digital
            // code, it then switches to the combined layout, which shows the code text and a
            // second copy of the same "QR_CODE" bytes.
            if (_shouldShowQrCode)
            {
                FindViewById(Resource.Id.digital_qr_code_layout).Visibility =
                    ViewStates.Gone;
                _digitalCodeContainer.Visibility = ViewStates.Gone;
                _qrCodeContainer.Visibility = ViewStates.Visible;
                if (_backgroundImageView != null)
                {
                    _backgroundImageView.Visibility = ViewStates.Visible;
                }
                LoadImage(_qrCodeContainer, Intent.GetByteArrayExtra("QR_CODE"), Consts.ImageTypesToLoad.QRcode);

                if (_card is Present && !string.IsNullOrWhiteSpace(_digitalValidationCode))
                {
                    _digitalCodeContainer.Visibility = ViewStates.Gone;
                    _qrCodeContainer.Visibility = ViewStates.Gone;
                    FindViewById(Resource.Id.digital_qr_code_layout).Visibility =
                        ViewStates.Visible;

                    FindViewById<TextView>(Resource.Id.digital_validation_code_text_view).Text =
                        BackendLibrary.Utils.i18n.I18N.PRESENT_VALIDATION_SCREEN_DIGITAL_VALIDATION_CODE;

                    FindViewById<TextView>(Resource.Id.digital_validation_code_field_text_view).Text =
                        _digitalValidationCode;

                    LoadImage(FindViewById<ImageView>(Resource.Id.digital_qr_code_container),
                        Intent.GetByteArrayExtra("QR_CODE"), Consts.ImageTypesToLoad.QRcode);
                }
            }
            else
            {
                FindViewById(Resource.Id.digital_qr_code_layout).Visibility =
                    ViewStates.Gone;
                _digitalCodeContainer.Visibility = ViewStates.Visible;
                _qrCodeContainer.Visibility = ViewStates.Gone;
                if (_backgroundImageView != null)
                {
                    _backgroundImageView.Visibility = ViewStates.Gone;
                }

                var digitalValidationCodeText = FindViewById<TextView>(Resource.Id.digital_code_text);
                var codeDigitsText = FindViewById<TextView>(Resource.Id.digital_code_field_text);
                var codeTimerText = FindViewById<TextView>(Resource.Id.digital_code_timer_text);

                digitalValidationCodeText.Text = I18N.PRESENT_VALIDATION_SCREEN_DIGITAL_VALIDATION_CODE;

                codeDigitsText.Text = _digitalValidationCode;

                // The countdown runs only for a Present whose ShowTimerOnValidationScreen flag is
                // set. It lasts 60000 ms and ticks every 1000 ms, starting from the "01:00" label.
                if (_card is Present && (_card as Present).ShowTimerOnValidationScreen)
                {
                    FindViewById<TextView>(Resource.Id.digital_code_timer_text).Visibility = ViewStates.Visible;
                    FindViewById<TextView>(Resource.Id.digital_code_timer_text).Text = "01:00";

                    new AndroidCountDownTimer(60000, 1000, () =>
                    {
                        // The timer callbacks post their view updates through RunOnUiThread. When
                        // the time runs out, the code is replaced with the upper-cased expired
                        // text in red at size 25, and the timer label is hidden.
                        RunOnUiThread(() =>
                        {
                            codeDigitsText.Text = I18N.PRESENT_VALIDATION_SCREEN_DIGITAL_CODE_EXPIRED.ToUpper();
                            codeDigitsText.SetTextColor(Color.Red);
                            codeDigitsText.TextSize = 25;

                            codeTimerText.Visibility = ViewStates.Gone;
                        });
                    }, TimeLeft =>
                    {
                        RunOnUiThread(
                            () => { codeTimerText.Text = LpBackendUtils.FormatTime((int)(TimeLeft/1000)); });                    }).Start();
                }
                else
                    codeTimerText.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// For a Present, the backend is notified with the card id when the screen is in QR mode,
        /// when the card is for points, or when the card did not come from the menu. Otherwise
        /// base.OnBackPressed is called directly, which skips this class's restricted override.
        /// Pay-with-points and show-QR cards each have their own backend callback, and any other
        /// card simply finishes.
        /// </summary>
        private void ExitFromValidationScreen(object sender, EventArgs eventArgs)
        {
            if (_card is Present)
            {
                if (_shouldShowQrCode || (_card as Present).IsCardForPoints() || !(_card as Present).IsCardFromMenu())
                {
                    LpBackend.Instance.OnClickedDoneButtonOnPresentValidationScreen(Intent.GetIntExtra("CARD_ID", -1));
                }
                else
                {
                    base.OnBackPressed();
                }
            }
            else if (_card is PayWithPointsCard)
            {
                LpBackend.Instance.OnClickedDoneButtonOnPayWithPointsCardValidationScreen();
            }
            else if (_card is ShowQRCodeCard)
            {
                LpBackend.Instance.OnClickedDoneButtonOnShowQRCodeCardValidationScreen();
            }
            else
            {
                Finish();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The big image is drawn only once it has loaded, so returning to the screen later can
            // fill in an image that was missing at creation.
            if (_card.BigImage.IsLoaded() && _backgroundImageView != null)
            {
                LoadLPImage(_backgroundImageView, _card.BigImage, Consts.ImageTypesToLoad.ImageView);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Tells the backend that the screen closed, passing the card, on every destroy,
            // whichever way the screen was left.
            LpBackend.Instance.OnValidationScreenClosed(_card);
        }
    }
}
