/*
 * Shows a read-only summary of one digital order. OnCreate reads an integer order id from the
 * launching intent and looks it up in the backend's current order list. It then fills the header,
 * one row per order entity, the total, the time, the address and an optional delivery phone from
 * that order. If no order has that id, the activity finishes before any order field is read. All
 * views are filled once here, and nothing refreshes them afterwards.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Utils;
using BackendLibrary.Utils.i18n;
using com.syvetor.partner.fenlenex;
using Frontend;
using TorriDor;
using Shader = Android.Graphics.Shader;

namespace Modules.DigitalOrdering
{
    [Activity(Theme = "@style/SyveTorTheme",
         ScreenOrientation = ScreenOrientation.Portrait,
         LaunchMode = LaunchMode.SingleTop)]
    public class DigitalOrderingOrderInfoActivity : BaseActivity
    {
        /// <summary>
        /// Intent extra key under which callers pass the order id as an int. OnCreate falls back to
        /// -1 when the extra is absent.
        /// </summary>
        public const string OrderId = "ORDER_ID";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.DigitalOrderingOrderInfo);

            SupportActionBar.Title = I18N.ORDER_INFO_HEADER;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // The drawable is cast to BitmapDrawable so its horizontal tile mode can be set.
            // Repeating the small tile across the width stretches the shadow strip over the whole
            // screen width, so the resource must be a bitmap.
            var header = Resources.GetDrawable(Resource.Drawable.drawable_common_sheet_small_tile) as BitmapDrawable;
            header.TileModeX = Shader.TileMode.Repeat;
            FindViewById<ImageView>(Resource.Id.topShadow).SetImageDrawable(header);

            // When the extra is missing, the lookup below only succeeds if some order has id -1.
            int orderId = Intent.GetIntExtra(OrderId, -1);
            var orderInfo = LpBackend.Instance.DOEngine.Orders.FirstOrDefault(o => o.OrderId == orderId);
            // Finishing and returning here keeps the lines below from reading a missing order.
            if (orderInfo == null)
            {
                Finish();
                return;
            }

            FindViewById<TextView>(Resource.Id.OrderNumber).Text = orderInfo.GetFormattedNumber();
            FindViewById<TextView>(Resource.Id.OrderStatus).Text = orderInfo.StatusString;

            var itemsLayout = FindViewById<ViewGroup>(Resource.Id.itemsList);
            // Clears any rows already in the container, so the list holds exactly one inflated row
            // per entity.
            itemsLayout.RemoveAllViews();
            foreach (var entity in orderInfo.Entities)
            {
                // Passing the parent with attachToRoot false gives the row the container's layout
                // params. AddView then attaches the row explicitly.
                View itemView = LayoutInflater.From(this).Inflate(Resource.Layout.DigitalOrderingOrderInfoItem, itemsLayout, false);

                itemView.FindViewById<TextView>(Resource.Id.ItemName).Text = entity.Title;
                itemView.FindViewById<TextView>(Resource.Id.ItemCount).Text = entity.Count.ToString();
                var priceView = itemView.FindViewById<TextView>(Resource.Id.ItemPrice);
                var coinView = itemView.FindViewById<TextView>(Resource.Id.ItemCoins);
                priceView.Text = entity.GetTotalPriceString();
                // The coin marker next to a row's price is shown only when that entity's position
                // asks for it.
                coinView.Visibility = entity.Position.NeedToShowCoin ? ViewStates.Visible : ViewStates.Gone;
                itemsLayout.AddView(itemView);

                var modifiersView = itemView.FindViewById<TextView>(Resource.Id.ItemComment);
                // The modifiers line is collapsed when the text is null or empty, so rows without
                // modifiers take no extra space.
                modifiersView.Visibility = string.IsNullOrEmpty(entity.ModifiersText) ? ViewStates.Gone : ViewStates.Visible;
                modifiersView.Text = entity.ModifiersText;
            }
            var priceHeader = FindViewById<TextView>(Resource.Id.orderTotalHeader);
            bool coins;
            // GetFormattedSummary returns the total text and reports through coins whether the
            // coin marker beside the total is visible.
            string orderPrice = orderInfo.GetFormattedSummary(out coins);
            priceHeader.Text = I18N.DO_TOTAL;
            FindViewById<TextView>(Resource.Id.orderTotal).Text = orderPrice;
            FindViewById<TextView>(Resource.Id.orderCoins).Visibility = coins ? ViewStates.Visible : ViewStates.Gone;

            var timeHeader = FindViewById<TextView>(Resource.Id.timeHeader);
            // Only the delivery order type gets the delivery-time label. Every other type is
            // labelled as pickup time.
            if (orderInfo.Type == DOProcess.Types.Delivery)
            {
                timeHeader.Text = I18N.DELIVERY_TIME_HEADER.ToUpper();
            }
            else
            {
                timeHeader.Text = I18N.PICKUP_TIME_HEADER.ToUpper();
            }
            FindViewById<TextView>(Resource.Id.time).Text = orderInfo.GetFormattedTimeValue();

            FindViewById<TextView>(Resource.Id.addressHeader).Text = I18N.ADDRESS.ToUpper();
            FindViewById<TextView>(Resource.Id.address).Text = orderInfo.Address;

            var deliveryPhoneHeader = FindViewById<TextView>(Resource.Id.deliveryPhoneHeader);
            var deliveryPhone = FindViewById<TextView>(Resource.Id.deliveryPhone);
            // The phone header and the phone value are always shown or hidden together, depending
            // on whether a phone string is present.
            if (!string.IsNullOrEmpty(orderInfo.DeliveryServicePhoneToShow))
            {
                deliveryPhoneHeader.Visibility = ViewStates.Visible;
                deliveryPhone.Visibility = ViewStates.Visible;
                deliveryPhoneHeader.Text = I18N.DELIVERY_SERVICE_PHONE.ToUpper();
                deliveryPhone.Text = orderInfo.DeliveryServicePhoneToShow;
            }
            else
            {
                deliveryPhoneHeader.Visibility = ViewStates.Gone;
                deliveryPhone.Visibility = ViewStates.Gone;
            }
        }
    }
}
