/*
 * Tracks how a user moves between redeeming a present straight away and getting it through digital
 * ordering, and logs analytics events at each step. The methods share three fields:
 * OnlyDissmissDOHint, ClickedOnDOCardOnHint and PresentIdThatWeWantToGetInDigitalOrder.
 * OnClickedToGetInOrderButton records the present id and asks for the hint on the main screen. The
 * hint then either ends in AnalyticsDissmissDOHint or in AnalyticsClickedOnDOCardOnHint. Only that
 * second path lets AnalyticsClickedBackOnDOScreenAfterHint log its event later.
 */
using BackendLibrary.Backend;
using BackendLibrary.Backend.Blackbox;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.ServerApi;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.QuestionProxy;
using BackendLibrary.Utils;
using BackendLibrary.Utils.Extensions;
using BackendLibrary.Backend.Action;
using BackendLibrary.Backend.ModelFolder.Stations;
using BackendLibrary.LogFolder;
using TorriDor;
using BackendLibrary.Backend.ModelFolder.Cards.v8loyaltyapi;

namespace BackendLibrary
{
    public partial class LpBackend
    {
        /// <summary>
        /// Picking immediate redemption clears all hint-tracking state, so a later back press
        /// cannot log a stale digital-order event. A missing card or a non-Present id returns
        /// without doing anything.
        /// </summary>
        public void OnClickedGetPresentNowButton(int presentId)
        {
            OnlyDissmissDOHint = false;
            ClickedOnDOCardOnHint = false;
            PresentIdThatWeWantToGetInDigitalOrder = 0;
            Analytics.CUSTOM_EVENT("TRY_TO_GET_GIFT_NOW", new AnalyticsOption(AnalyticsOption.CardId, presentId));
            var card = GetCard(presentId) as Present;
            if (card == null) return;
            // Presents bought with points go through a redeem message first. Any other present
            // goes straight to the proceed handler with its id.
            if (card.IsCardForPoints())
            {
                ApplicationMessage.CreateRedeemPresentMessage(card);
            }
            else
            {
                OnClickedProceedButtonOnRedeemMessageBoxOnPresentScreen(card.Id);
            }
        }

        /// <summary>
        /// Logs only when a hint card was clicked and a positive present id is still recorded.
        /// Resetting all three fields afterwards means a second back press logs nothing.
        /// </summary>
        public void AnalyticsClickedBackOnDOScreenAfterHint()
        {
            if (!ClickedOnDOCardOnHint) return;
            if (PresentIdThatWeWantToGetInDigitalOrder <= 0) return;
            Analytics.CUSTOM_EVENT("[DO] CLICKED_BACK_ON_DO_SCREEN_AFTER_HINT", new AnalyticsOption(AnalyticsOption.CardId, PresentIdThatWeWantToGetInDigitalOrder));
            ClickedOnDOCardOnHint = false;
            OnlyDissmissDOHint = false;
            PresentIdThatWeWantToGetInDigitalOrder = 0;
        }

        /// <summary>
        /// The event is logged before the id is zeroed, so it still carries the present that was
        /// pending. OnlyDissmissDOHint stays true until another handler in this class clears it.
        /// </summary>
        public void AnalyticsDissmissDOHint()
        {
            ClickedOnDOCardOnHint = false;
            OnlyDissmissDOHint = true;
            Analytics.CUSTOM_EVENT("[DO] DISSMISS_DO_HINT_WITHOUT_OPENNING_DO", new AnalyticsOption(AnalyticsOption.CardId, PresentIdThatWeWantToGetInDigitalOrder));
            PresentIdThatWeWantToGetInDigitalOrder = 0;
        }

        /// <summary>
        /// The recorded id is left in place, so a later back press can report it.
        /// </summary>
        public void AnalyticsClickedOnDOCardOnHint()
        {
            OnlyDissmissDOHint = false;
            ClickedOnDOCardOnHint = true;
            Analytics.CUSTOM_EVENT("[DO] CLICKED_ON_DO_CARD_ON_DO_HINT", new AnalyticsOption(AnalyticsOption.CardId, PresentIdThatWeWantToGetInDigitalOrder));
        }

        /// <summary>
        /// Returns true only when the id is a Present, DOEngine exists and GetShowMenuCard finds a
        /// card. The id and the analytics event are set before these checks, so both remain even
        /// when the method returns false.
        /// </summary>
        public bool OnClickedToGetInOrderButton(int presentId)
        {
            OnlyDissmissDOHint = false;
            ClickedOnDOCardOnHint = false;
            PresentIdThatWeWantToGetInDigitalOrder = presentId;
            Analytics.CUSTOM_EVENT("[DO] TRY_TO_GET_GIFT_IN_ORDER", new AnalyticsOption(AnalyticsOption.CardId, presentId));
            var card = GetCard(presentId) as Present;
            if (card == null) return false;
            if (DOEngine == null) return false;
            var showMenu = GetShowMenuCard();
            if (showMenu == null)
            {
                // Of the three failures, only the missing show-menu card shows the user a message.
                // The other two return false silently.
                ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable,
                    Utils.i18n.I18N.SORRY_FUNCTION_UNVAILABLE);
                return false;
            }
            // The main screen opens first, and then NeedToShowDOHintOnMainScreen is set so the
            // hint appears there.
            Frontend.ShowMainScreen();
            NeedToShowDOHintOnMainScreen = true;
            return true;
        }
    }
}
