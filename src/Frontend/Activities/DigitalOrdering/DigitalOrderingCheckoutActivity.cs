/*
 * Builds the checkout screen for the engine's current order and writes the user's choices back
 * into that order. Completion time, tip and payment type sections are built once in OnCreate. The
 * ASAP or later choice and the tip are written into the order as soon as they are clicked, and the
 * sums are recomputed from it. Date, time, payment type, saved card, second address line and the
 * form proxies are read only when Pay is pressed, and all go to DOOrder.Pay. A wallet payment
 * sheet may also be opened through RequestAndroidPay; its result comes back in OnActivityResult
 * and starts a PaymentIntentTask. Nothing here checks that a date or time is chosen; Pay passes
 * what is selected, possibly null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Wallet;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Forms;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Backend.PaymentProcessing.PaymentIntent;
using BackendLibrary.FormProxy;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;
using Modules.NativeForms;
using Newtonsoft.Json.Linq;
using Stripe;
using TorriDor;
using TorriDor.Modules.DigitalOrdering;

namespace Frontend.Activities.DigitalOrdering
{
    /// <summary>
    /// Checkout of the current order: when (as soon as possible, or a date and a time), the tip,
    /// the sums, how to pay (and with which saved card), the second address line for delivery and
    /// the process form. Pay hands all of it to the order.
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DigitalOrderingCheckoutActivity : DigitalOrderingBaseActivity
    {
        /// <summary>
        /// Ties the wallet sheet's result to this request in OnActivityResult; other results are
        /// ignored.
        /// </summary>
        private const int AndroidPayRequestCode = 4201;

        /// <summary>
        /// The engine's current order, read once. The tip, the completion type and the final
        /// payment are all applied to this same object.
        /// </summary>
        private DOOrder _order;
        private bool _isDelivery;

        private EditText _addressSecondLine;
        private RadioButton _asapButton;
        private RadioGroup _dateGroup;
        private RadioGroup _timeGroup;
        private TimePicker _timePicker;
        private RadioGroup _paymentTypeGroup;
        private RadioGroup _bankCardGroup;
        private Button _payButton;

        /// <summary>
        /// Filled by InitForm with every input control except text blocks, and passed to the order
        /// as it stands when paying.
        /// </summary>
        private readonly List<IFormProxy> _formProxies = new List<IFormProxy>();
        /// <summary>
        /// Null until the in-app card payment is first selected. It then becomes an empty list
        /// while the saved cards are fetched, so the request is made only once.
        /// </summary>
        private List<BankCard> _bankCards;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_digital_ordering_checkout);

            SupportActionBar.Title = I18N.CHECKOUT_HEADER;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _order = LpBackend.Instance.DOEngine.CurrentOrder;
            // Delivery chooses fixed time intervals and shows the second address line; pick-up
            // uses a free time picker instead.
            _isDelivery = _order.Process.Type == DOProcess.ProcessTypes.Delivery;

            FindViewById<TextView>(Resource.Id.address_first_line).Text = _order.Address;
            _addressSecondLine = FindViewById<EditText>(Resource.Id.address_second_line);
            _addressSecondLine.Hint = I18N.DO_ADDRESS_DETAILS;
            _addressSecondLine.Text = _order.Address2;
            _addressSecondLine.Visibility = _isDelivery ? ViewStates.Visible : ViewStates.Gone;

            InitTimeControls();
            InitTips();
            InitPaymentTypes();
            InitForm();

            _payButton = FindViewById<Button>(Resource.Id.pay_button);
            _payButton.Click += (sender, args) => Pay();

            UpdateSums();
        }

        public override ApplicationScreenType GetCurrentScreenType()
        {
            return ApplicationScreenType.DOCheckoutScreen;
        }

        #region Date and time

        private void InitTimeControls()
        {
            FindViewById<TextView>(Resource.Id.delivery_time_header).Text = _isDelivery ? I18N.CHECKOUT_DELIVERY_TIME : I18N.CHECKOUT_PICKUP_TIME;

            _dateGroup = FindViewById<RadioGroup>(Resource.Id.date_group);
            _timeGroup = FindViewById<RadioGroup>(Resource.Id.time_group);
            _timePicker = FindViewById<TimePicker>(Resource.Id.timePicker);

            var intervalChooser = FindViewById<RadioGroup>(Resource.Id.interval_chooser);
            _asapButton = new RadioButton(this) { Text = I18N.ORDERING_TIME_ASAP(_order.AsapTime) };
            var laterButton = new RadioButton(this) { Text = I18N.ORDERING_TIME_LATER };
            _asapButton.Click += (sender, args) => ShowDateAndTime(false);
            laterButton.Click += (sender, args) => ShowDateAndTime(true);
            intervalChooser.AddView(_asapButton);
            intervalChooser.AddView(laterButton);

            string defaultDate;
            // The date labels come from the order. A button whose label equals the default date
            // starts checked.
            var dates = _order.GetDateControlValues(out defaultDate);
            foreach (var date in dates.Keys)
            {
                var dateButton = new RadioButton(this) { Text = date };
                var selectedDate = date;
                dateButton.Click += (sender, args) => ShowTimes(selectedDate);
                _dateGroup.AddView(dateButton);
                if (date == defaultDate)
                {
                    dateButton.Checked = true;
                }
            }

            // The starting choice comes from the order's own CompleteOrderType, read before
            // ShowDateAndTime writes it back.
            bool isLater = _order.CompleteOrderType == DOOrder.CompleteOrderTypes.Custom;
            (isLater ? laterButton : _asapButton).Checked = true;
            ShowDateAndTime(isLater);
            // A checked date's label is preferred; the default date is the fallback, and a null
            // result leaves the interval group empty.
            ShowTimes(CheckedText(_dateGroup) ?? defaultDate);
        }

        private void ShowDateAndTime(bool show)
        {
            // Clicking either option writes the order's completion type at once, before any
            // payment.
            _order.CompleteOrderType = show ? DOOrder.CompleteOrderTypes.Custom : DOOrder.CompleteOrderTypes.Asap;
            _dateGroup.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
            _timeGroup.Visibility = show && _isDelivery ? ViewStates.Visible : ViewStates.Gone;
            _timePicker.Visibility = show && !_isDelivery ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Delivery is brought within one of the day's intervals; a pick-up time is chosen freely
        /// and checked against the opening hours when paying.
        /// </summary>
        private void ShowTimes(string date)
        {
            if (!_isDelivery)
            {
                // For pick-up the picker is only preset to the ASAP time, whatever the date.
                _timePicker.Hour = _order.AsapTime.Hour;
                _timePicker.Minute = _order.AsapTime.Minute;
                return;
            }

            // Old intervals are removed first, since a date switch rebuilds the group.
            _timeGroup.RemoveAllViews();
            if (date == null)
            {
                return;
            }
            List<string> times;
            string defaultTime;
            // A failed interval lookup is logged and leaves the time group empty; the screen stays
            // open.
            try
            {
                times = _order.GetTimeControlValues(date, out defaultTime);
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("No delivery intervals on " + date, e);
                return;
            }
            foreach (var time in times)
            {
                var timeButton = new RadioButton(this) { Text = time };
                _timeGroup.AddView(timeButton);
                if (time == defaultTime)
                {
                    timeButton.Checked = true;
                }
            }
        }

        #endregion

        #region Tip and sums

        private void InitTips()
        {
            var tipGroup = FindViewById<RadioGroup>(Resource.Id.tip_group);
            // The tip section appears only if the order's checkout structure includes a Tip field.
            if (!_order.GetCheckoutStructure().Contains(DOOrder.CheckoutFieldType.Tip))
            {
                tipGroup.Visibility = ViewStates.Gone;
                return;
            }
            foreach (var tip in _order.CurrentZone.Tips)
            {
                // Each zone tip is a percent value, so 15 is labelled "15%". Clicking it stores
                // the percent in the order and recomputes the sums.
                var tipButton = new RadioButton(this) { Text = tip + "%" };
                var percent = tip;
                tipButton.Click += (sender, args) =>
                {
                    _order.SelectedTipPercent = percent;
                    UpdateSums();
                };
                tipGroup.AddView(tipButton);
                if (tip == _order.SelectedTipPercent)
                {
                    tipButton.Checked = true;
                }
            }
        }

        private void UpdateSums()
        {
            // Each line is shown only when its field is in the checkout structure. The selected
            // tip percent goes to both the tip and the total, so a new tip also changes the total.
            var structure = _order.GetCheckoutStructure();
            int tip = _order.SelectedTipPercent;

            ShowSum(Resource.Id.subtotal_text, structure.Contains(DOOrder.CheckoutFieldType.Subtotal), I18N.DO_SUBTOTAL, _order.GetSubtotalSum());
            ShowSum(Resource.Id.delivery_sum_text_view, structure.Contains(DOOrder.CheckoutFieldType.DeliveryFee), I18N.DO_DELIVERY_FEE, _order.GetDeliveryFeeSum());
            ShowSum(Resource.Id.tax_text, structure.Contains(DOOrder.CheckoutFieldType.Tax), I18N.DO_TAX, _order.GetTaxSum());
            ShowSum(Resource.Id.tip_text, structure.Contains(DOOrder.CheckoutFieldType.Tip), I18N.DO_TIP, _order.GetTipSum(tip));
            ShowSum(Resource.Id.total_text, structure.Contains(DOOrder.CheckoutFieldType.Total), I18N.DO_TOTAL, _order.GetTotalSum(tip));

            // The pay button's caption is refreshed together with the sums.
            _payButton.Text = _order.PaymentButtonName();
        }

        private void ShowSum(int viewId, bool show, string title, string sum)
        {
            var view = FindViewById<TextView>(viewId);
            view.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
            // The text is set even for hidden lines, so a field that later appears already holds
            // its latest value.
            view.Text = title + ": " + sum;
        }

        #endregion

        #region Payment

        private void InitPaymentTypes()
        {
            _paymentTypeGroup = FindViewById<RadioGroup>(Resource.Id.payment_type_group);
            _bankCardGroup = FindViewById<RadioGroup>(Resource.Id.bank_card_group);
            _bankCardGroup.Visibility = ViewStates.Gone;

            // A missing list counts as no payment types. Apple Pay is dropped here, and each
            // button keeps its enum value in Tag for SelectedPaymentType.
            var paymentTypes = (_order.CurrentZone.PaymentTypes ?? new List<DOEngine.PaymentTypes>())
                .Where(type => type != DOEngine.PaymentTypes.ApplePay).ToList();
            foreach (var paymentType in paymentTypes)
            {
                var typeButton = new RadioButton(this) { Text = PaymentTypeText(paymentType), Tag = (int)paymentType };
                var selectedType = paymentType;
                typeButton.Click += (sender, args) => OnPaymentTypeSelected(selectedType);
                _paymentTypeGroup.AddView(typeButton);
            }

            // The first type is checked and its handler run directly, since setting Checked does
            // not fire Click. With no types nothing is selected.
            if (paymentTypes.Count > 0)
            {
                ((RadioButton)_paymentTypeGroup.GetChildAt(0)).Checked = true;
                OnPaymentTypeSelected(paymentTypes[0]);
            }
        }

        private static string PaymentTypeText(DOEngine.PaymentTypes type)
        {
            switch (type)
            {
                case DOEngine.PaymentTypes.CacheCourier:
                    return I18N.PAYMENT_CACHE_COURIER;
                case DOEngine.PaymentTypes.BankCardCourier:
                    return I18N.PAYMENT_BANK_CARD_COURIER;
                case DOEngine.PaymentTypes.BankCardApp:
                    return I18N.PAYMENT_BANK_CARD_APP;
                default:
                    // Any other type, including the wallet one, gets the fixed "Android Pay"
                    // label.
                    return "Android Pay";
            }
        }

        /// <summary>
        /// Paying in the app offers the saved cards, asked from the payment server the first time.
        /// </summary>
        private void OnPaymentTypeSelected(DOEngine.PaymentTypes type)
        {
            if (type != DOEngine.PaymentTypes.BankCardApp)
            {
                _bankCardGroup.Visibility = ViewStates.Gone;
                return;
            }
            _bankCardGroup.Visibility = ViewStates.Visible;
            // The first selection starts an asynchronous fetch and meanwhile shows the empty list,
            // so only the new-card option appears. The callback later redraws with the real cards
            // on the UI thread.
            if (_bankCards == null)
            {
                _bankCards = new List<BankCard>();
                _order.GetBankCardsList(cards => RunOnUiThread(() => ShowBankCards(cards)));
            }
            ShowBankCards(_bankCards);
        }

        private void ShowBankCards(List<BankCard> cards)
        {
            // A null result is treated as no saved cards, and only the new-card option is shown.
            _bankCards = cards ?? new List<BankCard>();
            _bankCardGroup.RemoveAllViews();
            foreach (var card in _bankCards)
            {
                _bankCardGroup.AddView(new RadioButton(this) { Text = card.CardMask });
            }
            var newCardButton = new RadioButton(this) { Text = I18N.PAY_WITH_NEW_CARD };
            // The new-card option is always last, after the saved cards, which SelectedBankCard
            // relies on.
            _bankCardGroup.AddView(newCardButton);
            ((RadioButton)_bankCardGroup.GetChildAt(0)).Checked = true;
        }

        private DOEngine.PaymentTypes SelectedPaymentType()
        {
            var checkedButton = CheckedButton(_paymentTypeGroup);
            // With no button checked the enum's default value is returned.
            return checkedButton == null ? default(DOEngine.PaymentTypes) : (DOEngine.PaymentTypes)(int)checkedButton.Tag;
        }

        /// <summary>
        /// Null pays with a new card.
        /// </summary>
        private BankCard SelectedBankCard()
        {
            var checkedButton = CheckedButton(_bankCardGroup);
            // Buttons keep the order of _bankCards, so the checked button's index picks the card.
            // The trailing new-card button's index equals _bankCards.Count and falls outside the
            // list, giving null.
            int index = checkedButton == null ? -1 : IndexOfChild(_bankCardGroup, checkedButton);
            return index >= 0 && index < _bankCards.Count ? _bankCards[index] : null;
        }

        private void Pay()
        {
            PreventViewDoubleClick(_payButton);
            HideSoftKeyboard();

            // ASAP sends null date and time. A later pick-up time is built from the picker as
            // two-digit hour and minute, so 9 and 5 become "09:05".
            bool isLater = !_asapButton.Checked;
            string date = null;
            string time = null;
            if (isLater)
            {
                date = CheckedText(_dateGroup);
                time = _isDelivery ? CheckedText(_timeGroup) : string.Format("{0:00}:{1:00}", _timePicker.Hour, _timePicker.Minute);
            }

            var paymentType = SelectedPaymentType();
            // A saved card is looked up only for in-app card payment; for other types null is
            // passed.
            var card = paymentType == DOEngine.PaymentTypes.BankCardApp ? SelectedBankCard() : null;
            // The second address line goes to the order only for delivery.
            _order.Pay(date, time, paymentType, _formProxies, card, _isDelivery ? _addressSecondLine.Text : null);
        }

        /// <summary>
        /// Android Pay: the wallet's payment sheet gives a card token of the gateway, with which
        /// the order is paid as with a saved card.
        /// </summary>
        public void RequestAndroidPay()
        {
            // Google Pay API request object, version 2.0: card payments only, PAN_ONLY and
            // CRYPTOGRAM_3DS auth, Visa and Mastercard, tokenized through the stripe gateway with
            // the client's default publishable key.
            var request = new JObject
            {
                ["apiVersion"] = 2,
                ["apiVersionMinor"] = 0,
                ["allowedPaymentMethods"] = new JArray(new JObject
                {
                    ["type"] = "CARD",
                    ["parameters"] = new JObject
                    {
                        ["allowedAuthMethods"] = new JArray("PAN_ONLY", "CRYPTOGRAM_3DS"),
                        ["allowedCardNetworks"] = new JArray("VISA", "MASTERCARD")
                    },
                    ["tokenizationSpecification"] = new JObject
                    {
                        ["type"] = "PAYMENT_GATEWAY",
                        ["parameters"] = new JObject
                        {
                            ["gateway"] = "stripe",
                            ["stripe:publishableKey"] = StripeClient.DefaultPublishableKey
                        }
                    }
                }),
                ["transactionInfo"] = new JObject
                {
                    ["totalPriceStatus"] = "FINAL",
                    ["totalPrice"] = Engine.Instance.PaymentProcessingModel.Amount.ToString("0.00", CultureInfo.InvariantCulture)
                }
            };

            // Debug configurations use the wallet's test environment; all others use production.
            var paymentsClient = WalletClass.GetPaymentsClient(this, new WalletClass.WalletOptions.Builder()
                .SetEnvironment(LpBackend.Instance.PlatformConfiguration.IsDebugConfiguration ? WalletConstants.EnvironmentTest : WalletConstants.EnvironmentProduction)
                .Build());
            // The result comes back through OnActivityResult with AndroidPayRequestCode.
            AutoResolveHelper.ResolveTask(paymentsClient.LoadPaymentData(PaymentDataRequest.FromJson(request.ToString())), this, AndroidPayRequestCode);
        }

        /// <summary>
        /// A closed payment sheet pays nothing; the user stays on the checkout.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode != AndroidPayRequestCode || resultCode != Result.Ok)
            {
                return;
            }

            var paymentData = PaymentData.GetFromIntent(data);
            // The gateway token is read from the response JSON at
            // paymentMethodData.tokenizationData.token; with no payment data it stays null.
            var token = paymentData == null ? null : (string)JObject.Parse(paymentData.ToJson()).SelectToken("paymentMethodData.tokenizationData.token");
            var paymentModel = Engine.Instance.PaymentProcessingModel;
            // The model is marked as a wallet payment and given the token before the task is
            // scheduled.
            paymentModel.IsAppleOrAndroidPay = true;
            paymentModel.AppleOrAndroidToken = token;
            LpBackend.Instance.Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
            // The loading indicator is shown first, and the PaymentIntentTask is then queued to
            // run immediately.
            Engine.ScheduleTaskImmediately(new PaymentIntentTask(null, false));
        }

        #endregion

        #region Form

        /// <summary>
        /// The fields of the process form, each shown by the control of its type.
        /// </summary>
        private void InitForm()
        {
            var container = FindViewById<ViewGroup>(Resource.Id.questions_container);
            // Without a form or fields the whole question area is hidden and no proxies are
            // collected.
            if (_order.Form == null || _order.Form.Fields == null)
            {
                container.Visibility = ViewStates.Gone;
                return;
            }

            if (!string.IsNullOrEmpty(_order.Form.Header))
            {
                container.AddView(new TextView(this) { Text = _order.Form.Header });
            }
            // Fields are laid out from highest Priority to lowest.
            foreach (var field in _order.Form.Fields.OrderByDescending(field => field.Priority))
            {
                View fieldView;
                switch (field.Type)
                {
                    case ControlType.TextBlock:
                        container.AddView(new TextView(this) { Text = field.Title });
                        // A text block is only a label: it skips the proxy list, so it adds no
                        // value to the payment.
                        continue;
                    case ControlType.Number:
                        fieldView = new FormNumberPicker(this, field);
                        break;
                    case ControlType.Date:
                        fieldView = new FormInputDatePicker(this, field);
                        break;
                    case ControlType.Time:
                        fieldView = new FormInputTimePicker(this, field);
                        break;
                    case ControlType.Select:
                        // Select fields become check boxes when multiselect, and radio buttons
                        // otherwise.
                        fieldView = field.Subtype == ControlSubtype.Multiselect
                            ? (View)new FormCheckboxMultiselect(this, field)
                            : new FormSelectRadio(this, field);
                        break;
                    default:
                        fieldView = new FormTextInput(this, field);
                        break;
                }
                // Every control built in this switch is cast to IFormProxy, so a new control type
                // added here must implement it.
                _formProxies.Add((IFormProxy)fieldView);
                container.AddView(fieldView);
            }
        }

        #endregion

        private static RadioButton CheckedButton(ViewGroup group)
        {
            // Returns the first checked RadioButton among the direct children, skipping other
            // views; null when none is checked.
            for (int i = 0; i < group.ChildCount; i++)
            {
                var button = group.GetChildAt(i) as RadioButton;
                if (button != null && button.Checked)
                {
                    return button;
                }
            }
            return null;
        }

        private static string CheckedText(ViewGroup group)
        {
            var checkedButton = CheckedButton(group);
            return checkedButton == null ? null : checkedButton.Text;
        }

        private static int IndexOfChild(ViewGroup group, View child)
        {
            // Matches by reference and returns -1 when the view is not a direct child.
            for (int i = 0; i < group.ChildCount; i++)
            {
                if (group.GetChildAt(i) == child)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
