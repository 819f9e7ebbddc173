/*
 * Shows one tappable row for each button of a multi-item card and runs that button's action when
 * the row is tapped. OnCreate fetches the card from the backend using the CARD_ID intent extra and
 * puts its preview text in the action bar title. It then inflates a row for each entry of the
 * card's Buttons list into the list container. The card's type decides whether a row places a call
 * or opens a URL, and GetCurrentScreenType reports that same type; the Up arrow only finishes the
 * activity.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils;
using Frontend.Helpers;

namespace Frontend.Activities
{
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]			
    public class MultiBrandListActivity : BaseActivity
    {
        LinearLayout _listContainer;
        System.Collections.Generic.List<ButtonItem> _multiButtons;
        MultiItemCard _card;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.MultibrandListPage);

            _listContainer = FindViewById<LinearLayout>(Resource.Id.multi_brand_list_container);
            // The card id comes from the launching intent, and GetIntExtra yields -1 when the
            // extra is missing.
            _card = (MultiItemCard)LpBackend.Instance.GetCard(Intent.GetIntExtra("CARD_ID", -1));
            SupportActionBar.Title = _card.PreviewText;

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _multiButtons = _card.Buttons;


            foreach (ButtonItem buttonItem in _multiButtons)
            {
                // Inflated with a null parent; the row joins the screen only at AddView below.
                var buttonContent = LayoutInflater.From(this).Inflate(Resource.Layout.multi_brand_button_content, null);
                var buttonContentTextView = buttonContent.FindViewById<TextView>(Resource.Id.button_icon);
                var face = FontsLoader.LoadTypeface(this, "icon_fonts.ttf");
                buttonContentTextView.SetTypeface(face, TypefaceStyle.Normal);

                // The icon glyph from icon_fonts.ttf depends on the card type, and a card of
                // neither type keeps the layout's default text.
                if (_card is MakeCallCard)
                {
                    buttonContentTextView.Text = "J";
                }
                if (_card is OpenUrlCard)
                {
                    buttonContentTextView.Text = "W";
                }

                // The description shows ActionText, the same value the click handler dials or
                // opens.
                buttonContent.FindViewById<TextView>(Resource.Id.button_title).Text = buttonItem.PreviewText;
                buttonContent.FindViewById<TextView>(Resource.Id.button_description).Text = buttonItem.ActionText;


                // Each foreach iteration has its own buttonItem, so every handler acts on its own
                // row's ActionText and GroupId.
                buttonContent.Click += (sender, args) =>
                {
                    if (_card is MakeCallCard)
                    {
                        LpBackend.Instance.Frontend.MakeCall(buttonItem.ActionText);
                        LpBackend.Instance.Analytics.CALL_PHONE_CLICKED(_card.Id, 0);
                    }
                    if (_card is OpenUrlCard)
                    {
                        // OpenInFullBrowser is read from the card, not the button, so all rows of
                        // one card open URLs the same way.
                        LpBackend.Instance.OpenUrl(buttonItem.ActionText, (_card as OpenUrlCard).OpenInFullBrowser, false, buttonItem.GroupId);
                        LpBackend.Instance.Analytics.OPEN_URL_CLICKED(_card.Id, 0);
                    }
                };
                _listContainer.AddView(buttonContent);
            }

        }

        public override ApplicationScreenType GetCurrentScreenType()
        {
            if (_card is MakeCallCard)
            {
                return ApplicationScreenType.MakeCallCardScreen;
            }
            if (_card is OpenUrlCard)
            {
                return ApplicationScreenType.OpenUrlCardScreen;
            }
            return ApplicationScreenType.Default;
        }

        /// <summary>
        /// The Up arrow, reported as the Home id, closes this screen; other items go to the base
        /// handling.
        /// </summary>
        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();

                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }
}
