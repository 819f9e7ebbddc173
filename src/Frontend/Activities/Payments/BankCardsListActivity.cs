/*
 * Lists the saved bank cards from the payment model as inflated rows, each with the card mask and
 * a delete button that passes that card to the backend. The list is built on create and rebuilt
 * whenever a content update of type UpdateBankCardsList arrives, so a deletion confirmed elsewhere
 * shows up here.
 */
using System.Collections.Generic;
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
    /// The saved bank cards; a card is deleted after the user confirms.
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class BankCardsListActivity : BaseActivity
    {
        private ViewGroup _cardsList;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_bank_card_list);

            SupportActionBar.Title = I18N.YOUR_BANK_CARD;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _cardsList = FindViewById<ViewGroup>(Resource.Id.cards_list);
            ShowBankCards();
        }

        public override ApplicationScreenType GetCurrentScreenType()
        {
            return ApplicationScreenType.BankCardsListScreen;
        }

        protected override void OnContentUpdated(Bundle bundle = null)
        {
            base.OnContentUpdated(bundle);
            // A null bundle or any other update type leaves the list as it is.
            if (bundle != null && bundle.GetInt(Consts.UpdateType, -1) == Consts.UpdateBankCardsList)
            {
                ShowBankCards();
            }
        }

        private void ShowBankCards()
        {
            var model = Engine.Instance.PaymentProcessingModel;
            // A missing model or card collection gives an empty list, so the screen shows no rows
            // instead of failing.
            var cards = model == null || model.BankCards == null ? new List<BankCard>() : model.BankCards.ToList();

            // Cleared first so a rebuild replaces the rows instead of appending a second copy.
            _cardsList.RemoveAllViews();
            foreach (var card in cards)
            {
                var row = LayoutInflater.Inflate(Resource.Layout.bank_cards_list_item, _cardsList, false);
                row.FindViewById<TextView>(Resource.Id.card_number).Text = card.CardMask;
                // Captured per row so each delete button passes its own card.
                var selectedCard = card;
                row.FindViewById<Button>(Resource.Id.delete_button).Click += (sender, args) =>
                    LpBackend.Instance.OnClickedDeleteBankCardButton(selectedCard);
                _cardsList.AddView(row);
            }
        }
    }
}
