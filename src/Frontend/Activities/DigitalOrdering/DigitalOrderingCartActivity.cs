/*
 * Lists the lines of the current digital ordering cart from the engine, with modifiers, count and
 * line total, plus the order summary. The list is rebuilt from GetCartItemsList on every start.
 * Removing a line goes through the engine, whose completion callback rebuilds the list on the UI
 * thread. Checkout is started by the engine, and an empty cart hides the checkout button and the
 * total.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Utils.i18n;
using TorriDor;

namespace Frontend.Activities.DigitalOrdering
{
    /// <summary>
    /// The cart of the current order: its lines with options, count and price, the sum, and the
    /// way to checkout. A line is removed after the user confirms.
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DigitalOrderingCartActivity : BaseActivity
    {
        private ViewGroup _itemsContainer;
        private TextView _emptyText;
        private TextView _totalText;
        private Button _checkoutButton;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_digital_ordering_cart);

            SupportActionBar.Title = I18N.ORDERING_CART_HEADER;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _itemsContainer = FindViewById<ViewGroup>(Resource.Id.items);
            _emptyText = FindViewById<TextView>(Resource.Id.no_elements_text);
            _emptyText.Text = I18N.YOUR_CART_IS_EMPTY;
            _totalText = FindViewById<TextView>(Resource.Id.total_text);
            _checkoutButton = FindViewById<Button>(Resource.Id.cart_order);
            _checkoutButton.Text = I18N.CHECKOUT;
            // PreventViewDoubleClick runs first, so a quick second tap does not start checkout
            // twice.
            _checkoutButton.Click += (sender, args) =>
            {
                PreventViewDoubleClick(_checkoutButton);
                LpBackend.Instance.DOEngine.PerformCheckout();
            };
        }

        protected override void OnStart()
        {
            base.OnStart();
            UpdateCart();
        }

        public override ApplicationScreenType GetCurrentScreenType()
        {
            return ApplicationScreenType.DOCartScreen;
        }

        private void UpdateCart()
        {
            var engine = LpBackend.Instance.DOEngine;
            // With no engine the cart counts as empty. ToList takes a snapshot, so the rows match
            // the count used for the empty state below.
            var items = engine == null ? new List<DOCartPosition>() : engine.GetCartItemsList().ToList();

            _itemsContainer.RemoveAllViews();
            foreach (var item in items)
            {
                var row = LayoutInflater.Inflate(Resource.Layout.do_cart_item_element, _itemsContainer, false);
                row.FindViewById<TextView>(Resource.Id.item_name).Text = item.Title;
                // All modifier groups are flattened into one line of titles, so groups [Cheese]
                // and [Bacon, Onion] read "Cheese, Bacon, Onion".
                row.FindViewById<TextView>(Resource.Id.item_description).Text = item.Modifiers == null
                    ? ""
                    : string.Join(", ", item.Modifiers.Values.SelectMany(modifiers => modifiers).Select(modifier => modifier.Title));
                row.FindViewById<TextView>(Resource.Id.item_count).Text = "x" + item.Count;
                row.FindViewById<TextView>(Resource.Id.item_price).Text = item.GetTotalPriceString();
                // The local copy makes each row's handler remove its own line.
                var cartItem = item;
                row.FindViewById<Button>(Resource.Id.item_remove).Click += (sender, args) =>
                    engine.RemoveCartItem(cartItem, () => RunOnUiThread(UpdateCart), null);
                _itemsContainer.AddView(row);
            }

            bool isEmpty = items.Count == 0;
            _emptyText.Visibility = isEmpty ? ViewStates.Visible : ViewStates.Gone;
            _checkoutButton.Visibility = isEmpty ? ViewStates.Gone : ViewStates.Visible;

            bool needToShowPointsSymbol;
            // The summary comes from the current order and is skipped when the cart is empty; the
            // points-symbol flag is not used here.
            _totalText.Text = isEmpty ? "" : engine.CurrentOrder.GetFormattedSummary(out needToShowPointsSymbol);
        }
    }
}
