/*
 * Holds the hint and redemption handlers that share the digital-ordering tracking fields. Each
 * handler sets or clears these fields and reports an analytics event. The back-press handler logs
 * only after a hint card click left a positive present id in place. The dismiss and
 * immediate-redeem handlers zero that id.
 */
using BackendLibrary.Backend;
using BackendLibrary.Backend.Blackbox;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.QuestionProxy;
using BackendLibrary.Utils;
using BackendLibrary.LogFolder;
using TorriDor;

namespace BackendLibrary
{
    public partial class LpBackend
    {
        /// <summary>
        /// Clears the flags and the pending id, then logs the attempt before looking up the card. A
        /// lookup that gives no Present ends the method quietly.
        /// </summary>
        public void OnClickedGetPresentNowButton(int presentId)
        {
            OnlyDissmissDOHint = false;
            ClickedOnDOCardOnHint = false;
            PresentIdThatWeWantToGetInDigitalOrder = 0;
            Analytics.CUSTOM_EVENT("TRY_TO_GET_GIFT_NOW", new AnalyticsOption(AnalyticsOption.CardId, presentId));
            var card = GetCard(presentId) as Present;
            if (card == null) return;
            // Points-based presents open a redeem message. All other presents go straight to the
            // proceed handler.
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
        /// Both guards must pass for the event to be logged. Afterwards the state is reset, so
        /// later calls return early until a hint card is clicked again.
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
        /// Zeroing the id after logging ties the dismiss event to the present that was waiting.
        /// </summary>
        public void AnalyticsDissmissDOHint()
        {
            ClickedOnDOCardOnHint = false;
            OnlyDissmissDOHint = true;
            Analytics.CUSTOM_EVENT("[DO] DISSMISS_DO_HINT_WITHOUT_OPENNING_DO", new AnalyticsOption(AnalyticsOption.CardId, PresentIdThatWeWantToGetInDigitalOrder));
            PresentIdThatWeWantToGetInDigitalOrder = 0;
        }

        /// <summary>
        /// Sets ClickedOnDOCardOnHint, which is the flag the back-press handler needs before it
        /// will log.
        /// </summary>
        public void AnalyticsClickedOnDOCardOnHint()
        {
            OnlyDissmissDOHint = false;
            ClickedOnDOCardOnHint = true;
            Analytics.CUSTOM_EVENT("[DO] CLICKED_ON_DO_CARD_ON_DO_HINT", new AnalyticsOption(AnalyticsOption.CardId, PresentIdThatWeWantToGetInDigitalOrder));
        }

        /// <summary>
        /// The present id is stored before validation, so it is kept even when the card, DOEngine
        /// or show-menu card is missing and false is returned.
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
                ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable,
                    Utils.i18n.I18N.SORRY_FUNCTION_UNVAILABLE);
                return false;
            }
            // NeedToShowDOHintOnMainScreen is set only on success, right after the main screen is
            // shown.
            Frontend.ShowMainScreen();
            NeedToShowDOHintOnMainScreen = true;
            return true;
        }
    }
}
