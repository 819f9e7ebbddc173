using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Utils.i18n;

namespace Frontend.Activities.DigitalOrdering
{
    /// <summary>
    /// Base of the ordering menu screens: a cart bar at the bottom shows how many positions are in
    /// the cart and their sum, and opens the cart. An order status that arrives while such a
    /// screen is up is shown once the screen is in front again.
    /// </summary>
    public class DigitalOrderingBaseActivity : BaseActivity, IDigitalOrderingStatusFragmentSupported
    {
        private View _cartPanel;
        private TextView _cartCount;
        private TextView _cartPrice;
        private Bundle _postponedStatusFragmentArguments;

        /// <summary>
        /// Puts the cart bar into the layout's cart_panel_container.
        /// </summary>
        protected void InitCartBar()
        {
            var container = FindViewById<ViewGroup>(Resource.Id.cart_panel_container);
            if (container == null)
            {
                return;
            }

            container.RemoveAllViews();
            var bar = LayoutInflater.Inflate(Resource.Layout.do_cart_panel, container, true);

            _cartPanel = bar.FindViewById(Resource.Id.cart_panel);
            _cartCount = bar.FindViewById<TextView>(Resource.Id.cart_positions_count);
            _cartPrice = bar.FindViewById<TextView>(Resource.Id.cart_price);
            bar.FindViewById<TextView>(Resource.Id.cart_checkout_label).Text = I18N.CHECKOUT;

            _cartPanel.Click += (sender, args) =>
            {
                LpBackend.Instance.DOEngine.ShowDOCartScreen();
            };

            UpdateCartBar();
        }

        /// <summary>
        /// The bar is hidden while the cart is empty.
        /// </summary>
        protected void UpdateCartBar()
        {
            if (_cartPanel == null)
            {
                return;
            }

            var order = LpBackend.Instance.DOEngine == null ? null : LpBackend.Instance.DOEngine.CurrentOrder;
            if (order == null || order.CartCount <= 0)
            {
                _cartPanel.Visibility = ViewStates.Gone;
                return;
            }

            bool needToShowPointsSymbol;
            _cartPanel.Visibility = ViewStates.Visible;
            _cartCount.Text = order.CartCount.ToString();
            _cartPrice.Text = order.GetFormattedSummary(out needToShowPointsSymbol);
        }

        protected override void OnStart()
        {
            base.OnStart();
            UpdateCartBar();
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (_postponedStatusFragmentArguments != null)
            {
                var arguments = _postponedStatusFragmentArguments;
                _postponedStatusFragmentArguments = null;
                OrderStatusFragment.NewInstance(arguments).ShowFragment(this);
            }
        }

        public void PostponeOrderStatusFragment(Bundle postponedStatusFragmentArguments)
        {
            _postponedStatusFragmentArguments = postponedStatusFragmentArguments;
        }
    }
}
