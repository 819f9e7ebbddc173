/*
 * Validation screen for the discount or bonus card that shows a QR image passed in the intent, or
 * a digital code in its place. OnCreate picks the card from the backend by VALIDATION_TYPE, fills
 * its texts from intent extras and shows the QR container first. A toolbar toggle, built here and
 * attached in OnCreateOptionsMenu, asks the backend to switch between QR and digital code.
 * ShowQrCodeContainer and ShowDigitalCodeContainer are the methods that swap the visible views.
 * Resume, Done or back, and destroy are each reported to the backend together with the card.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;
using Frontend.Customviews;
using Frontend.Helpers;

namespace Frontend.Activities
{
    [Activity(LaunchMode = LaunchMode.SingleTop, Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]			
    public class SpecialCardValidationActivity : BaseActivity
    {
        private Card _card;
        private ImageView _qrCode;
        private View _autoModeSwitcherContainer;
        /// <summary>
        /// False while the QR view is meant to be showing; the toggle flips it on every tap.
        /// </summary>
        private bool _isInAutoMode;
        private LinearLayout _digitalCodeContainer;
        private Android.Views.ViewGroup _qrCodeContainer;
        private TextView _autoModeSwitcher;
        private TextView _digitalCode;
        private TextView _digitalCodeText;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.qr_code_info_screen);

            // VALIDATION_TYPE DISCOUNT_CARD selects the discount card and BONUS_CARD the bonus card; any other value
            // leaves _card null, and later type checks then fall through.
            if (Intent.GetIntExtra("VALIDATION_TYPE", -1) == Consts.ValidationCardType.DISCOUNT_CARD)
            {
                _card = LpBackend.Instance.DiscountCard;
            }
            if (Intent.GetIntExtra("VALIDATION_TYPE", -1) == Consts.ValidationCardType.BONUS_CARD)
            {
                _card = LpBackend.Instance.BonusCard;
            }

            _qrCode = FindViewById<ImageView>(Resource.Id.card_qr_code);

            // The QR image is taken from the QR_CODE byte array extra.
            LoadImage(_qrCode, Intent.GetByteArrayExtra("QR_CODE"), Consts.ImageTypesToLoad.QRcode);
    
            // Replaces the inherited NavigationButtons with this layout's view before its Done
            // button is set up.
            NavigationButtons = FindViewById<NavigationButtonsView>(Resource.Id.error_navigation_buttons);
            NavigationButtons.SetOneLongAccentButton(I18N.DONE, ButtonAction);


            _digitalCodeContainer = FindViewById<LinearLayout>(Resource.Id.card_part_bottom_digital_container);
            _qrCodeContainer = FindViewById<Android.Views.ViewGroup>(Resource.Id.card_part_bottom_qr_code_info_container);

            _digitalCode = FindViewById<TextView>(Resource.Id.card_digital_code);
            _digitalCodeText = FindViewById<TextView>(Resource.Id.card_qr_code_text);

            var autoModeSwitcherContainer = FindViewById(Resource.Id.show_qr_code_digital_switcher);


            _isInAutoMode = false;
            // Inflated without a parent and kept in a field, because it becomes visible only when
            // OnCreateOptionsMenu sets it as a menu item's action view.
            _autoModeSwitcherContainer = LayoutInflater.From(this).Inflate(Resource.Layout.search_favorite_favorite_button, null, false);
            _autoModeSwitcher = _autoModeSwitcherContainer.FindViewById<TextView>(Resource.Id.search_favorite_item_favorite_button);
            _autoModeSwitcher.SetTypeface(FontsLoader.LoadTypeface(this, @"icon_fonts.ttf"), TypefaceStyle.Normal);
            _autoModeSwitcher.SetTextColor(Resources.GetColor(Resource.Color.motion_action_navigation_button_unselected_color));
            // Starting from false, the first tap requests the digital code and passes the
            // QR_CODE_STRING extra and the card as LoyaltyCard, which is null if it is not one.
            // The second tap requests the QR code back. The flag flips after each request whatever
            // the backend does.
            _autoModeSwitcher.Click += (sender, args) =>
                {
                    if (_isInAutoMode)
                    {
                        LpBackend.Instance.OnClickedShowQrCodeButtonOnLoyaltyCardScreen();
                    }
                    else
                    {
                        LpBackend.Instance.OnClickedShowDigitalCodeButtonOnLoyaltyCardScreen(
                            Intent.GetStringExtra("QR_CODE_STRING"), 
                            _card as LoyaltyCard);
                    }

                    _isInAutoMode = !_isInAutoMode;

                };

            var summarisedPointsText = Intent.GetStringExtra("VALIDATION_SCREEN_SUMM_TEXT");
            var mainText = Intent.GetStringExtra("VALIDATION_SCREEN_MAIN_TEXT");
            var titleText = Intent.GetStringExtra("VALIDATION_SCREEN_TITLE_TEXT");

            SupportActionBar.Title = titleText;

            // The summarised points line appears only for a discount card with non-empty text, so
            // a bonus card never shows it.
            if (_card is DiscountCard && !string.IsNullOrEmpty(summarisedPointsText))
            {
                FindViewById<TextView>(Resource.Id.summarised_points_text).Visibility = ViewStates.Visible;
                FindViewById<TextView>(Resource.Id.summarised_points_text).Text = summarisedPointsText;
            }
            else
            {
                FindViewById<TextView>(Resource.Id.summarised_points_text).Visibility = ViewStates.Gone;
            }

            // The main text row is hidden when the extra is missing or empty.
            if (!string.IsNullOrEmpty(mainText))
            {
                FindViewById(Resource.Id.multichoice_additional_text).Visibility = ViewStates.Visible;
                FindViewById<TextView>(Resource.Id.multichoice_additional_text).Text = mainText;
            }
            else
            {
                FindViewById(Resource.Id.multichoice_additional_text).Visibility = ViewStates.Gone;
            }

            #region hide long qr code on small screens

            // Masking ScreenLayout with SizeMask isolates the screen size class; only a small
            // screen shrinks the spacer above the QR code to zero height.
            if (((int)Resources.Configuration.ScreenLayout & (int)ScreenLayout.SizeMask) == (int)ScreenLayout.SizeSmall)
            {
                FindViewById(Resource.Id.card_part_bottom_qr_space).LayoutParameters.Height = 0;
            }
            #endregion

            // Starts in QR mode, matching _isInAutoMode being false.
            ShowQrCodeContainer();

            // The presents drawer and its entry show only when multicode is active and at least
            // one present exists; with zero presents the block stays hidden.
            if (Engine.Instance.Model.IsMulticodeActive() && LpBackend.Instance.GetMulticodePresentsCount() > 0)
            {
                FindViewById<TextView>(Resource.Id.drawer_label).Text = I18N.TEASPOON_YOUR_PRESENTS;

                FindViewById(Resource.Id.show_presents_drawer).Click += (sender, args) =>
                    {
                        // The drawer opens from the end edge, the right side in left-to-right
                        // layouts.
                        FindViewById<DrawerLayout>(Resource.Id.locations_drawer_layout).OpenDrawer(Android.Support.V4.View.GravityCompat.End);
                    };

                var typeface = FontsLoader.LoadTypeface(this, @"icon_fonts.ttf");
                FindViewById<TextView>(Resource.Id.show_presents_image).SetTypeface(typeface, TypefaceStyle.Normal);
                FindViewById<TextView>(Resource.Id.show_presents_image).Text = "r";
   
                FindViewById(Resource.Id.main_card_multicode_layout).Visibility = ViewStates.Visible;
                // The same present count is passed into the localized title.
                FindViewById<TextView>(Resource.Id.multicode_card_title).Text = I18N.PRESENTS_COUNT_IN_MULTICODE_ORDER(LpBackend.Instance.GetMulticodePresentsCount());
            }
            else
            {
                FindViewById(Resource.Id.main_card_multicode_layout).Visibility = ViewStates.Gone;
            }
   
        }


        public override ApplicationScreenType GetCurrentScreenType()
        {
            if (_card is BonusCard)
            {
                return ApplicationScreenType.BonusCardValidationScreen;
            }
            if (_card is DiscountCard)
            {
                return ApplicationScreenType.DiscountCardValidationScreen;
            }
            return ApplicationScreenType.Default;
        }

        public void ShowQrCodeContainer()
        {
            // Each mode shows a different glyph on the toggle button.
            _autoModeSwitcher.Text = "u";

            _digitalCodeContainer.Visibility = ViewStates.Gone;
            _qrCodeContainer.Visibility = ViewStates.Visible;
        }

        public void ShowDigitalCodeContainer(string code)
        {
            _autoModeSwitcher.Text = "Z";

            _digitalCodeContainer.Visibility = ViewStates.Visible;
            _qrCodeContainer.Visibility = ViewStates.Gone;

            _digitalCode.Text = code;
            // The text shown under the digital code comes from the backend, not from the intent.
            _digitalCodeText.Text = LpBackend.Instance.TextToShowWithDigitalCode;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            var toReturn = base.OnCreateOptionsMenu(menu);

            // The toggle is added to the menu only for a bonus card and only when the backend asks
            // for it, so a discount card never gets it.
            if (LpBackend.Instance.NeedToShowDigitalQrCodeButtonOnLoyaltyCardScreen() && _card is BonusCard)
            {
                menu.FindItem(Resource.Id.search_favorite_button_menu).SetActionView(_autoModeSwitcherContainer);
                menu.FindItem(Resource.Id.search_favorite_button_menu).SetVisible(true);
            }

            return toReturn;
        }

        void ButtonAction(object sender, System.EventArgs eventArgs)
        {
            ExitFromValidationScreen();
        }

        /// <summary>
        /// Reports the card on every resume, not only the first, so the backend sees each return to
        /// this screen.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            LpBackend.Instance.OnNavigatedToLoyaltyCardValidationScreen(_card);

        }

        private void ExitFromValidationScreen()
        {
            if (_card is BonusCard)
            {
                LpBackend.Instance.OnClickedDoneButtonOnBonusCardValidationScreen();
            }
            if (_card is DiscountCard)
            {
                LpBackend.Instance.OnClickedDoneButtonOnDiscountCardValidationScreen();
            }
        }

        /// <summary>
        /// Back does not call the base, so it never closes the screen on its own. It takes the same
        /// backend Done path as the button, and for a card of neither type nothing happens.
        /// </summary>
        public override void OnBackPressed()
        {
            ExitFromValidationScreen();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Runs after the base teardown; _card is null here when VALIDATION_TYPE matched
            // neither card type.
            LpBackend.Instance.OnValidationScreenClosed(_card);
        }
    }
}
