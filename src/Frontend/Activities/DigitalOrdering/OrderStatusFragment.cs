/*
 * Shows a dialog for a paid order: the given message, the delivery or pickup time, the order
 * number, the address and, when a support phone is set, a call line the user can tap. The order is
 * looked up in DOEngine.Orders by the id in the fragment arguments, which InitBundle or
 * NewInstance fill in. Both the OK button and the back key run ReadyOnClick. It closes the dialog
 * or returns to the main screen, then tells the backend the message was closed.
 */
using System.Linq;
using Android.OS;
using BackendLibrary.Utils.i18n;
using Frontend.Customviews;
using Android.Widget;
using Android.Views;
using BackendLibrary;
using Frontend.Helpers;
using TorriDor;
using Utils;
using Android.Support.Design.Widget;

namespace Frontend.Activities.DigitalOrdering
{
    public class OrderStatusFragment : SafeDialogFragment, OrderStatusFragment.KeyListener.IBackPressableFragment
    {
        /// <summary>
        /// Argument keys for the order id and the message text.
        /// </summary>
        public const string OrderId = "ORDER_ID";
        public const string Message = "MESSAGE";

        private DOPaidOrder _order;
        private string _message;

        ///<summary>
        /// Создание необходимых аргументов для фрагмента
        ///</summary>
        ///<param name="orderId">Идентификатор заказа, для которого создается диалоговое окно</param>
        ///<param name="message">Сообщение для пользователя "Заказ подтвержден и отдан в заведение"</param>
        ///<returns>Bundle c идентификатором заказа и сообщением</returns>
        public static Bundle InitBundle(int orderId, string message)
        {
            // Builds the same arguments as NewInstance(int, string) without creating a fragment,
            // for later use with NewInstance(Bundle).
            var args = new Bundle();
            args.PutInt(OrderId, orderId);
            args.PutString(Message, message);
            return args;
        }

        ///<summary>
        /// Создание фрагмента
        ///</summary>
        ///<param name="orderId">Идентификатор заказа, для которого создается диалоговое окно</param>
        ///<param name="message">Сообщение для пользователя "Заказ подтвержден и отдан в заведение"</param>
        public static OrderStatusFragment NewInstance(int orderId, string message)
        {
            var fragment = new OrderStatusFragment();
            var args = new Bundle();
            args.PutInt(OrderId, orderId);
            args.PutString(Message, message);           
            fragment.Arguments = args;
            return fragment;
        }

        ///<summary>
        /// Создание фрагмента
        ///</summary>
        ///<param name="fragmentArguments">Bundle для создания необходимого фрагмента</param>
        ///<returns>Новый экземпляр фрагмента OrderStatusFragment</returns>
        public static OrderStatusFragment NewInstance(Bundle fragmentArguments)
        {
            var fragment = new OrderStatusFragment
            {
                Arguments = fragmentArguments
            };
            return fragment;
        }


        ///<summary>
        ///Создание диалогового окна
        ///</summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            // The style is set here, before the dialog is created in a later lifecycle step.
            SetStyle(StyleNoTitle, Resource.Style.CheckoutForm);
            // A missing id reads as -1; OnCreateView reads _order's fields, so the id must match
            // an order the engine already holds.
            _order=LpBackend.Instance.DOEngine.Orders.FirstOrDefault(o => o.OrderId == Arguments.GetInt(OrderId, -1));
            _message = Arguments.GetString(Message);
            base.OnCreate(savedInstanceState);
        }

        ///<summary>
        ///Формирование содержимого диалогового окна
        ///</summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var ret = inflater.Inflate(Resource.Layout.order_status_screen, container, false) as ViewGroup;
            var contentText = ret.FindViewById<TextView>(Resource.Id.order_status_message);
            var deliveryTimeHeader = ret.FindViewById<TextView>(Resource.Id.order_status_msecond_header);
            var deliveyTimeValue = ret.FindViewById<TextView>(Resource.Id.order_status_mfirst_value);
            var orderNumberHeader = ret.FindViewById<TextView>(Resource.Id.order_status_mtable_header);
            var orderNumberValue = ret.FindViewById<TextView>(Resource.Id.order_status_mtable_number);

            var callHeader = ret.FindViewById<TextView>(Resource.Id.help_header);
            var callValue = ret.FindViewById<TextView>(Resource.Id.help_value);
            var classifyImage = ret.FindViewById<TextView>(Resource.Id.address_exclamatory);

            // Layouts without a message text view show the message as the collapsing toolbar's
            // title instead.
            if (contentText != null)
            {
                contentText.Text = _message;
            }
            else
            {
                var collapsing_toolbar = ret.FindViewById<CollapsingToolbarLayout>(Resource.Id.order_status_message_collapsing_layout);
                collapsing_toolbar.Title = _message;
            }
 

            // Delivery orders get the delivery time heading; every other type gets the pickup
            // heading.
            deliveryTimeHeader.Text = (_order.Type == DOProcess.Types.Delivery) ? I18N.DELIVERY_TIME_HEADER : I18N.PICKUP_TIME_HEADER;
            deliveyTimeValue.Text = _order.GetFormattedTimeValue();

            orderNumberHeader.Text = I18N.ORDER_NUMBER_HEADER;
            orderNumberValue.Text = _order.GetFormattedNumber();

            // Address Holder

            var addressValue = ret.FindViewById<TextView>(Resource.Id.order_address_value);
            addressValue.Text = _order.Address;

            var adressHeader = ret.FindViewById<TextView>(Resource.Id.order_address_header);
            adressHeader.Text = I18N.ADDRESS;


            // Call Holder
            var callHolder = ret.FindViewById(Resource.Id.help_number_holder);

            // The help line is hidden when no display phone is set. Otherwise the display number
            // is shown, but a tap dials the separate DeliveryServicePhoneToCall property.
            if (string.IsNullOrWhiteSpace(_order.DeliveryServicePhoneToShow))
            {
                callHolder.Visibility = ViewStates.Gone;
            }
            else
            {
                callHolder.Visibility = ViewStates.Visible;
                callHeader.Text = I18N.NEED_HELP.ToUpper();
                callValue.Text = I18N.DO_CALL_SUPPORT(_order.DeliveryServicePhoneToShow);
                callHeader.Visibility = ViewStates.Visible;
                callValue.Visibility = ViewStates.Visible;

                callValue.Click += (sender, e) =>
                {
                    LpBackend.Instance.Frontend.MakeCall(_order.DeliveryServicePhoneToCall);
                };
            }

            Extension.SetIconFontSymbol(classifyImage, "v");
            // The shared bottom panel is reduced to one OK button: the count selector, coin and
            // price are hidden before the button is redrawn.
            var controlPanel = ret.FindViewById<BottomControlPanel>(Resource.Id.bottom_panel);
            controlPanel.ActionText.Text = I18N.OK;
            controlPanel.ActionButton.Click += ReadyOnClick;
            controlPanel.CountSelector.Visibility = ViewStates.Gone;
            controlPanel.PriceCoin.Visibility = ViewStates.Gone;
            controlPanel.PriceText.Visibility = ViewStates.Gone;
            controlPanel.ActionButtonInvalidate();

            // The engine's message center is told a message is on screen as soon as the view is
            // built.
            BackendLibrary.Backend.EngineFolder.Engine.Instance.MessageCenter.IsMessageShowing = true;                  
            
            return ret;
        }


        ///<summary>
        ///Нажатие на кнопку OK
        ///</summary>
        ///<param name="sender"></param>
        ///<param name="eventArgs"></param>
        private void ReadyOnClick(object sender, System.EventArgs eventArgs)
        {
            // Over the main screen the dialog is only dismissed; from any other activity the main
            // screen is opened instead. The backend is notified in both cases.
            if (Activity is MainScreenActivity)
            {
                //если мы на главном окне накладываем диалоговое окно, то после закрытия сообщения требуется просто закрыть всплывающее окно
                Dismiss();
            }
            else
            {
                //показываем главное окно
                LpBackend.Instance.Frontend.ShowMainScreen();
            }
            //говорим серверной части, что сообщение закрыто
            LpBackend.Instance.OnClickedDoneButtonOnOrderStatusScreen();
        }


        public override void OnResume()
        {
            base.OnResume();
            // The root view must be focusable and focused to get key events; this is how the back
            // key reaches KeyListener.
            View.FocusableInTouchMode = true;
            View.RequestFocus();
            View.SetOnKeyListener(new KeyListener(this));
        }

        /// <summary>
        /// Back is handled exactly like OK.
        /// </summary>
        public void OnBackPressed()
        {
            ReadyOnClick(null, null);
        }

       

        /// <summary>
        /// Passes the back key on to any fragment that implements IBackPressableFragment.
        /// </summary>
        public class KeyListener : Java.Lang.Object, View.IOnKeyListener
        {
            private readonly IBackPressableFragment _fragment;


            public KeyListener(IBackPressableFragment fragment)
            {
                _fragment = fragment;
            }


            #region IOnKeyListener implementation

            public bool OnKey(View v, Keycode keyCode, KeyEvent e)
            {
                // Both the down and up events of Back are consumed so no other handler sees them,
                // but only the up event acts, so one press makes one call.
                if (keyCode == Keycode.Back)
                {
                    if (e.Action == KeyEventActions.Up)
                        _fragment.OnBackPressed();
                    return true;
                }
                // Other keys pass through unhandled.
                return false;
            }

            #endregion


            public interface IBackPressableFragment
            {
                void OnBackPressed();
            }
        }
    }
}
