/*
 * Shows one delivery menu item found by the id in the intent, and lets the user put it in the cart
 * or change its count there. The item is looked up in LpBackend's menu; a missing menu or id
 * closes the screen at once. Add, minus and plus each call the backend and then redraw the count
 * from the item's own OrderCount. Whether the add button or the count control is shown is decided
 * in OnCreate and again in OnStart. The big image is reloaded when a content update names this
 * item.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Utils.i18n;
using Frontend.Helpers;

namespace Frontend.Activities.Delivery
{
    /// <summary>
    /// One dish of the delivery menu: picture, description, price, and either "add to cart" or,
    /// once in the cart, the count with minus and plus.
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DeliveryItemActivity : DeliveryBaseActivity
    {
        /// <summary>
        /// Resolved once in OnCreate; non-null for the rest of the activity's life, since it
        /// finishes otherwise.
        /// </summary>
        private MenuCard _menuItem;
        private ImageView _itemImage;
        private Button _addToCartControl;
        private View _addRemoveControl;
        private TextView _countText;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_delivery_item);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            var menu = LpBackend.Instance.Menu;
            // Both a null menu and an id missing from the menu lead to Finish and an early return.
            _menuItem = menu == null ? null : menu.FindMenuItemById(Intent.GetIntExtra(Consts.DeliveryMenuItemId, -1));
            if (_menuItem == null)
            {
                Finish();
                return;
            }
            SupportActionBar.Title = _menuItem.PreviewText;

            _itemImage = FindViewById<ImageView>(Resource.Id.item_image);
            LoadLPImage(_itemImage, _menuItem.BigImage, Consts.ImageTypesToLoad.ImageView);
            FindViewById<TextView>(Resource.Id.item_name).Text = _menuItem.PreviewText;
            FindViewById<TextView>(Resource.Id.item_description).Text = _menuItem.Description;

            bool priceInPoints;
            var priceView = FindViewById<TextView>(Resource.Id.item_price);
            // The price line is hidden both when prices are not visible and when the price text
            // comes back empty.
            priceView.Text = _menuItem.PriceVisible ? _menuItem.GetPriceTextToShow(out priceInPoints) : null;
            priceView.Visibility = string.IsNullOrEmpty(priceView.Text) ? ViewStates.Gone : ViewStates.Visible;

            _addToCartControl = FindViewById<Button>(Resource.Id.add_to_cart_control);
            _addToCartControl.Text = I18N.ADD_TO_CART;
            _addToCartControl.Click += (sender, args) =>
            {
                LpBackend.Instance.OnClickedAddToCartButtonOnMenuItemScreen(_menuItem);
                UpdateCount();
            };

            _addRemoveControl = FindViewById(Resource.Id.add_remove_control);
            _countText = FindViewById<TextView>(Resource.Id.item_count);
            FindViewById<Button>(Resource.Id.minus_button).Click += (sender, args) =>
            {
                // The backend receives the new absolute count, so a count of 2 becomes 1 on minus
                // or 3 on plus. UpdateCount then reads the item's OrderCount back for display.
                LpBackend.Instance.ApplyItemCountToCart(_menuItem.Id, _menuItem.OrderCount - 1);
                UpdateCount();
            };
            FindViewById<Button>(Resource.Id.plus_button).Click += (sender, args) =>
            {
                LpBackend.Instance.ApplyItemCountToCart(_menuItem.Id, _menuItem.OrderCount + 1);
                UpdateCount();
            };

            // The item's existing cart count decides the control at open: above zero shows minus
            // and plus, zero shows the add button.
            ShowAddRemoveControl(_menuItem.OrderCount > 0);
            UpdateCount();
            // Called after the controls are set up.
            InitCartPanel();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // _menuItem is null only when OnCreate finished early.
            if (_menuItem != null)
            {
                // The cart may have changed while another screen was on top, so both the control
                // and the number are refreshed.
                ShowAddRemoveControl(_menuItem.OrderCount > 0);
                UpdateCount();
            }
        }

        public override ApplicationScreenType GetCurrentScreenType()
        {
            return ApplicationScreenType.DeliveryMenuItemScreen;
        }

        protected override void OnContentUpdated(Bundle bundle = null)
        {
            base.OnContentUpdated(bundle);
            // Only an item image update for this item's id reloads the picture.
            if (bundle != null && bundle.GetInt(Consts.UpdateType, -1) == Consts.UpdateItemImage
                && bundle.GetInt(Consts.CardId, -1) == _menuItem.Id)
            {
                LoadLPImage(_itemImage, _menuItem.BigImage, Consts.ImageTypesToLoad.ImageView);
            }
        }

        /// <summary>
        /// "Add to cart" while the dish is not in the cart, the count control once it is.
        /// </summary>
        public void ShowAddRemoveControl(bool show)
        {
            _addToCartControl.Visibility = show ? ViewStates.Gone : ViewStates.Visible;
            _addRemoveControl.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
        }

        private void UpdateCount()
        {
            // The count always shows the item's current OrderCount from the model, never a value
            // kept by the screen.
            _countText.Text = _menuItem.OrderCount.ToString();
        }
    }
}
