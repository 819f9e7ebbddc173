/*
 * Starts a payment for the amount and description given in the intent, and lets the user edit the
 * amount only when IsSumEditable is set. Saved cards are listed as pay buttons with a delete icon,
 * and another button leads to entering a new card. Every pay path reads the amount through
 * GetAmount at click time, so an edit made after the screen opened is used. Card rows are rebuilt
 * when an UpdateBankCardsList content update arrives.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Utils.i18n;
using Frontend.Helpers;

namespace Frontend.Activities.Payments
{
    /// <summary>
    /// Start of a payment: what is paid for, the amount (the user may change it when the payment
    /// allows), the saved cards to pay with (or to delete) and the way to pay with another card.
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PaymentStartActivity : BaseActivity
    {
        private decimal _amount;
        private bool _isSumEditable;
        private EditText _amountInput;
        private ViewGroup _cardsList;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_payment_start);

            SupportActionBar.Title = I18N.PAYMENT;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Parsed with the invariant culture so a value such as "150.5" means the same on every
            // device locale; a missing extra gives 0.
            _amount = decimal.Parse(Intent.GetStringExtra(Consts.Amount) ?? "0", CultureInfo.InvariantCulture);
            _isSumEditable = Intent.GetBooleanExtra(Consts.IsSumEditable, false);

            FindViewById<TextView>(Resource.Id.description).Text = Intent.GetStringExtra(Consts.Description);

            // The amount is typed as digits whose last two are the cents.
            _amountInput = FindViewById<EditText>(Resource.Id.amount_input);
            _amountInput.Hint = I18N.SUM;
            _amountInput.Text = LpBackend.Instance.FormatInputSumForPayment((double)_amount);
            // A disabled field still shows the amount but cannot be changed, which matches
            // GetAmount ignoring its text in that case.
            _amountInput.Enabled = _isSumEditable;

            FindViewById<TextView>(Resource.Id.choose_card_prompt).Text = I18N.CHOOSE_CREDIT_CARD_FOR_PAYMENT;
            _cardsList = FindViewById<ViewGroup>(Resource.Id.cards_list);

            var otherCardButton = FindViewById<Button>(Resource.Id.card_another);
            otherCardButton.Text = I18N.USE_OTHER_CREDIT_CARD;
            otherCardButton.Click += (sender, args) =>
            {
                PreventViewDoubleClick(otherCardButton);
                LpBackend.Instance.OnClickedUseOtherBankCardForPayment(GetAmount());
            };

            ShowBankCards();
        }

        public override ApplicationScreenType GetCurrentScreenType()
        {
            return ApplicationScreenType.PaymentStartScreen;
        }

        protected override void OnContentUpdated(Bundle bundle = null)
        {
            base.OnContentUpdated(bundle);
            if (bundle != null && bundle.GetInt(Consts.UpdateType, -1) == Consts.UpdateBankCardsList)
            {
                ShowBankCards();
            }
        }

        /// <summary>
        /// Returns the intent amount unchanged when the sum is not editable. Otherwise it keeps
        /// only the digits of the field, so "1 250.00" becomes "125000", and converts the result of
        /// GetSumFromDigitsString to decimal.
        /// </summary>
        private decimal GetAmount()
        {
            if (!_isSumEditable)
            {
                return _amount;
            }
            var digits = new string((_amountInput.Text ?? "").Where(char.IsDigit).ToArray());
            return (decimal)LpBackend.Instance.GetSumFromDigitsString(digits);
        }

        private void ShowBankCards()
        {
            var model = Engine.Instance.PaymentProcessingModel;
            var cards = model == null || model.BankCards == null ? new List<BankCard>() : model.BankCards.ToList();

            // The prompt is hidden when there are no saved cards, leaving only the other-card
            // button.
            FindViewById<TextView>(Resource.Id.choose_card_prompt).Visibility = cards.Count > 0 ? ViewStates.Visible : ViewStates.Gone;
            // Cleared first so a rebuild after an update replaces the rows.
            _cardsList.RemoveAllViews();
            foreach (var card in cards)
            {
                var row = LayoutInflater.Inflate(Resource.Layout.activity_payment_start_card, _cardsList, false);
                var payButton = row.FindViewById<Button>(Resource.Id.card_number);
                payButton.Text = card.CardMask;
                // Captured per row so both buttons of a row act on its own card.
                var selectedCard = card;
                payButton.Click += (sender, args) =>
                {
                    PreventViewDoubleClick(payButton);
                    LpBackend.Instance.OnSelectBankCardForPayment(selectedCard, GetAmount());
                };
                row.FindViewById<Button>(Resource.Id.card_delete_icon).Click += (sender, args) =>
                    LpBackend.Instance.OnClickedDeleteBankCardButton(selectedCard);
                _cardsList.AddView(row);
            }
        }
    }
}
