using System.Linq;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Utils.i18n;

namespace Frontend.Activities.Delivery
{
    /// <summary>
    /// Base of the delivery menu screens: a cart panel at the bottom shows the count and the sum
    /// of the cart and opens it; the backend shows and hides it.
    /// </summary>
    public class DeliveryBaseActivity : BaseActivity
    {
        private View _cartPanel;
        private TextView _cartCount;
        private TextView _cartPrice;

        /// <summary>
        /// Puts the cart panel into the layout's cart_panel_container.
        /// </summary>
        protected void InitCartPanel()
        {
            var container = FindViewById<ViewGroup>(Resource.Id.cart_panel_container);
            container.RemoveAllViews();
            var panel = LayoutInflater.Inflate(Resource.Layout.delivery_cart_panel, container, true);

            _cartPanel = panel.FindViewById(Resource.Id.cart_panel);
            _cartCount = panel.FindViewById<TextView>(Resource.Id.cart_positions_count);
            _cartPrice = panel.FindViewById<TextView>(Resource.Id.cart_price);
            panel.FindViewById<TextView>(Resource.Id.cart_checkout_label).Text = I18N.CART_HEADER;
            _cartPanel.Click += (sender, args) => LpBackend.Instance.OnClickedGoToCartScreen();

            ShowCartPanel(LpBackend.Instance.IsDeliveryCartShowingNeeded());
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (_cartPanel != null)
            {
                ShowCartPanel(LpBackend.Instance.IsDeliveryCartShowingNeeded());
            }
        }

        public void ShowCartPanel(bool show)
        {
            if (_cartPanel == null)
            {
                return;
            }
            _cartPanel.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
            var menu = LpBackend.Instance.Menu;
            if (show && menu != null)
            {
                _cartCount.Text = menu.GetCartItems().Sum(item => item.OrderCount).ToString();
                _cartPrice.Text = FormatPrice(menu.SubtotalPrice());
            }
        }

        /// <summary>
        /// Menu prices are in minor units of the partner's multiplier.
        /// </summary>
        protected static string FormatPrice(int amount)
        {
            var partnerInfo = Engine.Instance.Model.PartnerInfo;
            var sum = PurchaseAmount.IncreaseCurrencyRanc(amount, partnerInfo != null ? partnerInfo.Multiplier : 1);
            return partnerInfo != null && !string.IsNullOrEmpty(partnerInfo.CurrencyFormat) ? string.Format(partnerInfo.CurrencyFormat, sum) : sum;
        }
    }
}
