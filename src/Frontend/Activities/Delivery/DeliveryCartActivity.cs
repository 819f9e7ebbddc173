/*
 * Renders the delivery cart from LpBackend's current menu and cart items, and rebuilds it whole
 * each time it is shown or told the cart changed. Each row's remove button only asks the backend
 * to drop the item. The screen then waits for an UpdateDeliveryCartScreen content update to
 * redraw. The order button starts the order flow in the backend. An empty cart swaps the list for
 * a message and hides the button and both sums.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Utils.i18n;
using Frontend.Helpers;

namespace Frontend.Activities.Delivery
{
    /// <summary>
    /// The delivery cart: each dish with its count and price (removable), the sums, and the order
    /// button that leads to the delivery form.
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DeliveryCartActivity : DeliveryBaseActivity
    {
        private ViewGroup _itemsContainer;
        private TextView _emptyText;
        private TextView _subtotalText;
        private TextView _totalText;
        private Button _orderButton;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_delivery_cart);

            SupportActionBar.Title = I18N.CART_HEADER;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _itemsContainer = FindViewById<ViewGroup>(Resource.Id.items);
            _emptyText = FindViewById<TextView>(Resource.Id.no_elements_text);
            _emptyText.Text = I18N.YOUR_CART_IS_EMPTY;
            _subtotalText = FindViewById<TextView>(Resource.Id.subtotal_text);
            _totalText = FindViewById<TextView>(Resource.Id.total_text);
            _orderButton = FindViewById<Button>(Resource.Id.cart_order);
            _orderButton.Text = I18N.CHECKOUT;
            // PreventViewDoubleClick runs before the backend call, so a quick second tap does not
            // start the order twice.
            _orderButton.Click += (sender, args) =>
            {
                PreventViewDoubleClick(_orderButton);
                LpBackend.Instance.OnClickedOrderButtonOnDeliveryCartScreen();
            };
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Rebuilt on every start, so changes made on other screens show when the user comes
            // back.
            UpdateCart();
        }

        public override ApplicationScreenType GetCurrentScreenType()
        {
            return ApplicationScreenType.DeliveryCartScreen;
        }

        protected override void OnContentUpdated(Bundle bundle = null)
        {
            base.OnContentUpdated(bundle);
            // Other update types are ignored, and a missing bundle is too.
            if (bundle != null && bundle.GetInt(Consts.UpdateType, -1) == Consts.UpdateDeliveryCartScreen)
            {
                UpdateCart();
            }
        }

        private void UpdateCart()
        {
            var menu = LpBackend.Instance.Menu;
            var items = LpBackend.Instance.MenuCartItems;

            // Old rows are cleared first; without this each refresh would append a second copy of
            // the list.
            _itemsContainer.RemoveAllViews();
            foreach (var item in items)
            {
                var row = LayoutInflater.Inflate(Resource.Layout.delivery_cart_item, _itemsContainer, false);
                row.FindViewById<TextView>(Resource.Id.item_name).Text = item.PreviewText;
                // The count is shown with an "x" prefix, so an order count of 3 reads "x3".
                row.FindViewById<TextView>(Resource.Id.item_count).Text = "x" + item.OrderCount;
                bool priceInPoints;
                row.FindViewById<TextView>(Resource.Id.item_price).Text = item.GetPriceTextToShow(out priceInPoints);
                // The id is copied into a local so each row's handler removes its own item.
                var itemId = item.Id;
                row.FindViewById<Button>(Resource.Id.item_remove).Click += (sender, args) => LpBackend.Instance.OnClickedRemoveItemFromCart(itemId);
                _itemsContainer.AddView(row);
            }

            bool isEmpty = items.Count == 0;
            _emptyText.Visibility = isEmpty ? ViewStates.Visible : ViewStates.Gone;
            _orderButton.Visibility = isEmpty ? ViewStates.Gone : ViewStates.Visible;
            // The subtotal goes through FormatPrice, while the total already comes from the menu
            // as a currency string. Both are cleared for an empty cart.
            _subtotalText.Text = isEmpty ? "" : I18N.DO_SUBTOTAL + ": " + FormatPrice(menu.SubtotalPrice());
            _totalText.Text = isEmpty ? "" : I18N.DO_TOTAL + ": " + menu.TotalPriceInCurrency();
        }
    }
}
