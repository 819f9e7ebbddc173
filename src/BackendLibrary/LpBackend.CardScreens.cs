/*
 * Handles user actions on card-related screens and keeps this part of the backend's shared state
 * in step: CurrentShowingCard, LastObjectId, GoToMenuScreenAfterUpdate, the done-button timestamp
 * and each Present's MulticodeCount. Opening a card from the main screen records it, persists its
 * opened state and then passes it to a handler in LpBackendUtils chosen by the card's runtime
 * type. Other handlers validate form answers or entered sums, leave validation screens behind a
 * double-tap guard, record feedback, and grow or shrink the multicode present selection within
 * count, availability and points limits. Most lasting work is queued through Engine's Schedule
 * methods rather than done inline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using Android.Graphics;
using Android.OS;
using BackendLibrary.Backend;
using BackendLibrary.Backend.Blackbox;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.Backend.ModelFolder.Internal;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.LogFolder;
using BackendLibrary.QuestionProxy;
using BackendLibrary.Utils;
using BackendLibrary.Utils.i18n;
using Newtonsoft.Json;
using TorriDor;
using TorriDor.ModelFolder.Cards.Coupons;

namespace BackendLibrary {
    public partial class LpBackend {
        /// <summary>
        /// Stores the new choice and sets the changed flag before the model save and SyncTask are
        /// queued, so both queued tasks run after the values are in the model. The analytics event
        /// sends the same button text whether the user subscribes or unsubscribes.
        /// </summary>
        public void OnClickedChangePushSubscriptionStatusButtonOnInfoScreen(bool wantToBeSubscribed) {
            Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.InfoScreen, I18N.GetKeyByValue(I18N.WISH_TO_SUBSCRIBE_TO_PUSH),
                new[] {new AnalyticsOption(AnalyticsOption.ButtonText, I18N.WISH_TO_SUBSCRIBE_TO_PUSH)});
            Engine.Instance.Model.SubscriptionToPush = wantToBeSubscribed;
            Engine.Instance.Model.IsSubscriptionToPushChanged = true;
            Engine.ScheduleSaveModelImmediately();
            Engine.ScheduleTaskImmediately(new SyncTask());
        }

        /// <summary>
        /// Being async void, the caller cannot await this, and everything after the first await in
        /// the digital-ordering branch runs later. The first type test that matches wins, so if one
        /// card class derives from another, the order of the branches decides which handler runs.
        /// </summary>
        public async void OnClickedCardOnMainScreen(int cardId)
        {
            var card = GetCard(cardId);
            // An id with no card, such as one removed by a sync while the screen was shown, is
            // logged and the main screen is rebuilt instead of opening anything.
            if (card == null) {
                LpLogger.LOG_E("OnClickedCardOnMainScreen(): card " + cardId + " not found");
                Engine.ScheduleTaskImmediately(new RefreshMainScreenTask());
                return;
            }

            // Set before the type checks, so the card stays recorded as current even when a branch
            // below returns early.
            CurrentShowingCard = card;

            // The large image is queued at high priority only if the card has one and it is not
            // loaded yet; a card without a big image skips this.
            if (card.BigImage != null && !card.BigImage.IsLoaded()) {
                Engine.ScheduleHighPriorityLoadLpImage(card.BigImage);
            }
            // The opened mark is persisted by the immediate save queued on the next line, before
            // any type-specific handler runs.
            card.WasOpened = true;
            Engine.ScheduleSaveModelImmediately();

            LastObjectId = cardId;
            Engine.Instance.Analytics.CARD_OPENED(card);


            if (card is BonusCard)
            {
                LpBackendUtils.OnClickedBonusCardOnMainScreen(card as BonusCard);
            }
            else if (card is DiscountCard)
            {
                LpBackendUtils.OnClickedDiscountCardOnMainScreen(card as DiscountCard);
            }
            else if (card is PayWithPointsCard)
            {
                LpBackendUtils.OnClickedPayWithPointsCardOnMainScreen(card as PayWithPointsCard);
            }
            else if (card is Present)
            {
                LpBackendUtils.OnClickedPresentOnMainScreen(card as Present);
            }
            else if (card is Offer)
            {
                LpBackendUtils.OnClickedOfferOnMainScreen(card as Offer);
            }
            else if (card is MakeCallCard)
            {
                LpBackendUtils.OnClickedMakeCallCardOnMainScreen(card as MakeCallCard);
            }
            else if (card is OpenUrlCard)
            {
                LpBackendUtils.OnClickedOpenUrlCardOnMainScreen((OpenUrlCard)card);
            }
            else if (card is InviteFriendCard)
            {
                LpBackendUtils.OnClickedInviteFriendCardOnMainScreen((InviteFriendCard)card);
            }
            else if (card is FollowGroupFacebookCard)
            {
                LpBackendUtils.OnClickedFollowGroupFacebookCardOnMainScreen((FollowGroupFacebookCard)card);
            }
            else if (card is FollowInstagramCard)
            {
                LpBackendUtils.OnClickedFollowInstagramCardOnMainScreen((FollowInstagramCard) card);
            }
            else if (card is FollowGroupVkontakteCard)
            {
                LpBackendUtils.OnClickedFollowGroupVkontakteCardOnMainScreen((FollowGroupVkontakteCard)card);
            }
            else if (card is PosOnMapCard)
            {
                LpBackendUtils.OnClickedPosOnMapCardOnMainScreen(card as PosOnMapCard);
            }
            else if (card is EnterPromoCodeCard)
            {
                LpBackendUtils.OnClickedEnterPromoCodeCardOnMainScreen((EnterPromoCodeCard) card);
            }
            else if (card is AddReviewTripadvisorCard)
            {
                LpBackendUtils.OnClickedAddReviewTripadvisorCardOnMainScreen((AddReviewTripadvisorCard)card);
            }
            else if (card is PayBySmsCard)
            {
                LpBackendUtils.OnClickedPayBySmsCardOnMainScreen((PayBySmsCard)card);
            }
            else if (card is ShowMenuCard)
            {
                var castedCard = card as ShowMenuCard;
                if (castedCard.IsDigitalOrdering)
                {
                    // Digital ordering needs at least Jelly Bean; older devices get a message and
                    // the card does nothing more.
                    if (Build.VERSION.SdkInt < BuildVersionCodes.JellyBean)
                    {
                        LpLogger.LOG_W("This android device doesn't support digital ordering.");
                        ApplicationMessage.CreateOkMessage(MessageLogicType.Default, I18N.DO_NOT_AVAILABLE_ANDROID);
                        return;
                    }
                    // Anything other than a normal connection stops here with a message, before
                    // the ordering engine is created or updated.
                    if (Engine.GetNetworkStateFromForeground() != NetworkState.NormalConnection) {
                        ApplicationMessage.CreateOkMessage(MessageLogicType.Default, I18N.INET_REQUIRED_TO_CONTINUE);
                        return;
                    }
                    // The ordering engine is created lazily on the first digital-ordering card
                    // click.
                    if (DOEngine == null) {
                        Engine.Instance.DOEngine = new TorriDor.DOEngine();
                    }
                    // If the process and form update reports failure, the click ends here with no
                    // further message from this method.
                    bool engineCorrect = await DOEngine.UpdateProcessesAndFormsIfNeeded();
                    if (!engineCorrect) {
                        return;
                    }
                    if (DOEngine.CurrentOrder != null)
                    {
                        // An existing order is resumed only when its zone allows ordering, it
                        // holds at least one entity and it is still available; in every other case
                        // a new ordering process is started.
                        if (DOEngine.CurrentOrder.CurrentZone.IsOrderingAvailable() && DOEngine.CurrentOrder.Entities.Count > 0 && DOEngine.CurrentOrder.IsAvailable())
                        {
                            await DOEngine.UpdateAndShowMenu();
                        }
                        else
                        {
                            LpBackendUtils.StartNewDOProcess();
                        }
                            
                    }
                    else
                    {
                        LpBackendUtils.StartNewDOProcess();
                    }
                }
                else
                {
                    // While a menu update is pending, the wish to open the menu is kept in
                    // GoToMenuScreenAfterUpdate, a loading indicator is shown and a menu sync is
                    // queued; otherwise the menu screen opens at once with any indicator hidden.
                    if (Engine.Instance.WaitingForUpdateMenu)
                    {
                        GoToMenuScreenAfterUpdate = true;
                        Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
                        Engine.ScheduleTaskImmediately(new SyncMenuTask(false));
                    }
                    else
                    {
                        Frontend.HideLoadingIndicator();
                        LpBackendUtils.OnClickedMenuCardOnMainScreen(card as ShowMenuCard);
                    }
                    
                }
                
            }
            else if (card is ShowGiftCertificatesCard)
            {
                LpBackendUtils.OnClickedShowGiftCertificatesCardOnMainScreen();
            }
            else if (card is ShowQRCodeCard)
            {
                LpBackendUtils.OnClickedShowQRCodeCardCardOnMainScreen((ShowQRCodeCard)card);
            }
            else if (card is ShowFeedbackFormCard)
            {
                // The feedback card has no handler of its own; it shows the partner's
                // post-validation feedback text as a message.
                var feedbackText = Engine.Instance.Model.PartnerInfo.TextLeaveFeedbackAfterBonusCardValidation;
                ApplicationMessage.CreateLeaveFeedbackAfterBonusCardValidationMessage(feedbackText, true, true);
            }
            else if (card is FormCard)
            {
                LpBackendUtils.OnClickedFormCardOnMainScreen(card as FormCard);
            }
            else if (card is BillPaymentCard)
            {
                LpBackendUtils.OnClickedBillPaymentCardOnMainScreen((BillPaymentCard)card);
            }
            else if (card is MakePaymentCard)
            {
                LpBackendUtils.OnClickedMakePaymentCardOnMainScreen((MakePaymentCard) card);
            }
            else
            {
                // A card type with no branch here is logged and the main screen is refreshed.
                LpLogger.LOG_E("OnClickedCardOnMainScreen(): Unknown type of card " + cardId);
                Engine.ScheduleTaskImmediately(new RefreshMainScreenTask());
            }
        }

        /// <summary>
        /// Set when a menu card is clicked while a menu update is still pending, so the menu can be
        /// opened once that update completes.
        /// </summary>
        public bool GoToMenuScreenAfterUpdate { get; set; }

        /// <summary>
        /// When every answer passes the check, the answers are saved on the card, a loading
        /// indicator with the card's processing text is shown and sending is queued. Otherwise
        /// focus moves to the first incorrect answer and a message asks for correct input.
        /// </summary>
        public void OnClickedSubmitButtonOnFormCardScreen(FormCard card, List<IQuestionProxy> answers)
        {
            // Any exception raised inside the body is caught and dropped, leaving the screen
            // unchanged with no message.
            try
            {
                Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.FormCardScreen, card.SubmitButtonText, new[] {
                    new AnalyticsOption(AnalyticsOption.ButtonText, card.SubmitButtonText)
                });

                if (LpBackendUtils.CheckAllAnswersCorrect(answers, card.FormQuestions, false))
                {
                    // Answers are taken in the order of the answers list and saved in that order.
                    var enteredAnswers = answers.Select(questionProxy => questionProxy.GetAnswer()).ToList();
                    LpBackendUtils.SaveEnteredAnswersForFormCard(card, enteredAnswers);
                    Frontend.ShowLoadingIndicator(card.FormProcessingText);
                    Engine.ScheduleTaskImmediately(new SendFormCardAnswersTask(card));
                }
                else
                {
                    LpBackendUtils.GetFirstIncorrectAnswer(answers, card.FormQuestions).SetFocusToAnswer();

                    ApplicationMessage.CreateOkMessage(MessageLogicType.EnterCorrectAnswersForQuestions, I18N.PERSONAL_INFO_SCREEN_ENTER_CORRECT_INFO);
                }
            }
            catch {}
        }

        /// <summary>
        /// Returns to the pay-with-points card screen for the card held in the model and makes that
        /// card the last object.
        /// </summary>
        public void OnClickedBackButtonOnPayWithPointsScreenIphone()
        {
            Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.PayWithPointsCardScreen, I18N.GetKeyByValue(I18N.BACK), new[] {
                new AnalyticsOption(AnalyticsOption.ButtonText, I18N.BACK)
            });

            LastObjectId = Engine.Instance.Model.PayWithPointsCard.Id;
            Frontend.ShowPayWithPointsCardScreen(Engine.Instance.Model.PayWithPointsCard);
        }

        /// <summary>
        /// The entered text is passed as is to the bonus or pay-with-points sum check; for any
        /// other card type only the analytics event is sent.
        /// </summary>
        public void OnClickedNextButtonOnSumInputScreen(string enteredSum, Card card)
        {
            Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.SumInputScreen, I18N.GetKeyByValue(I18N.NEXT), new[] {
                new AnalyticsOption(AnalyticsOption.ButtonText, I18N.NEXT)
            });

            if (card is BonusCard)
            {
                LpBackendUtils.CheckBonusCardEnteredSum(enteredSum, card as BonusCard);
            }
            else if (card is PayWithPointsCard)
            {
                LpBackendUtils.CheckPayWithPointsCardEnteredSum(enteredSum, card as PayWithPointsCard);
            }
        }

        /// <summary>
        /// Taps less than 1000 ms after the last accepted done tap are ignored. For example, a tap
        /// at 10,000 ms is accepted and one at 10,600 ms (600 &lt; 1000) is dropped. The timestamp
        /// is shared with the other two done handlers, so a recent tap on any of them blocks this
        /// one too.
        /// </summary>
        public void OnClickedDoneButtonOnPayWithPointsCardValidationScreen()
        {
            if (LpDateTime.DateTimeTotalMillis(LpDateTime.Now) - _lastDoneButtonTimestamp < 1000)
            {
                LpLogger.LOG_W("Multiply clicks on redeem button detected");
                return;
            }

            _lastDoneButtonTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
            string confirmMessage = I18N.CONFIRM_CLOSE_VALIDATION_SCREEN;

            // The screen is left only when the user confirms with OK: the done analytics event is
            // sent, the validation flag is cleared, a full sync is queued and the main screen is
            // shown. Cancel does nothing.
            Engine.Instance.MessageCenter.AddMessage(new ApplicationMessage(MessageLogicType.LeavePresentValidationScreen, confirmMessage, I18N.OK,
                delegate {
                    Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.PayWithPointsCardValidationScreen, I18N.GetKeyByValue(I18N.DONE), new[] {
                        new AnalyticsOption(AnalyticsOption.ButtonText, I18N.DONE)
                    });

                    Engine.IsOnValidationScreen = false;
                    Engine.ScheduleUberSync();
                    Frontend.ShowMainScreen();
                },
                delegate { /* Cancel */}, null, null, null, null, null, null, null, I18N.CANCEL, null, null, null, null, 0, false, null, null, false));
        }

        /// <summary>
        /// Uses a 500 ms window, and a rejected tap also moves the timestamp forward, so steady
        /// tapping keeps being rejected. Taps at 0, 400 and 800 ms leave only the first accepted;
        /// the next tap is accepted once 500 ms pass without a tap, for example at 1,400 ms.
        /// </summary>
        public void OnClickedDoneButtonOnBonusCardValidationScreen()
        {
            if (LpDateTime.DateTimeTotalMillis(LpDateTime.Now) - _lastDoneButtonTimestamp < 500)
            {
                LpLogger.LOG_W("Multiply clicks on redeem button detected");
                _lastDoneButtonTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
                return;
            }

            _lastDoneButtonTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);

            Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.BonusCardValidationScreen, I18N.GetKeyByValue(I18N.DONE), new[] {
                new AnalyticsOption(AnalyticsOption.ButtonText, I18N.DONE)
            });

            // With multicode active and simple cards still waiting to be validated with the bonus
            // card, the exit runs only from the confirmation message's callback; otherwise the
            // screen is left at once.
            if (Engine.Instance.Model.IsMulticodeActive() && Engine.TeaspoonSimpleCardsCountToValidateWithBonusCard > 0) {
                ApplicationMessage.CreateTeaspoonLeaveValidationMessage(OnExitFromBonusCardValidationScreen);
                return;
            }
            OnExitFromBonusCardValidationScreen();
        }

        /// <summary>
        /// A grade of 0 is ignored entirely. Any other grade clears the pending feedback message,
        /// refreshes the main screen and stores the record; grades up to 3 get the low-rating
        /// thank-you and higher grades the high-rating one.
        /// </summary>
        public void OnClickedSubmitButtonOnFeedbackMessagebox(string text, int grade, FeedbackType feedbackType, int ccid, int orderId, int salesOutletId)
        {
            if(grade == 0) {
                return;
            }
            else {
                Engine.Instance.Model.CurrentFeedbackMessage = null;
                Frontend.UpdateMainScreen();
                Engine.AddFeedbackRecord(text, grade, feedbackType, ccid, orderId, salesOutletId);
                if (grade <= 3) {
                    Frontend.ShowPopup(I18N.FEEDBACK_THANK_YOU_MIN_RATING);
                }
                else
                {
                    Frontend.ShowPopup(I18N.FEEDBACK_THANK_YOU_MAX_RATING);
                }
            }
        }

        public void OnClickedDoneButtonOnDiscountCardValidationScreen()
        {
            // Same 1000 ms guard as the pay-with-points done button; unlike the bonus card
            // handler, a rejected tap does not move the timestamp.
            if (LpDateTime.DateTimeTotalMillis(LpDateTime.Now) - _lastDoneButtonTimestamp < 1000)
            {
                LpLogger.LOG_W("Multiply clicks on redeem button detected");
                return;
            }

            _lastDoneButtonTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);

            Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.DiscountCardValidationScreen, I18N.GetKeyByValue(I18N.DONE), new[] {
                new AnalyticsOption(AnalyticsOption.ButtonText, I18N.DONE)
            });

            OnExitFromDiscountCardValidationScreen();
        }

        /// <summary>
        /// Builds a new list on each call from every card in the model that is a Present with a
        /// positive MulticodeCount.
        /// </summary>
        public List<Present> GetMulticodePresents() {
            return Engine.Instance.Model.AllCards.Where(card => card is Present && (card as Present).MulticodeCount > 0)
                .Select(card => card as Present).ToList();
        }

        public int GetMulticodePresentsPrice() {
            // Each present counts price times selected count. For example, a 50-point present
            // selected twice plus a 30-point one selected once gives 130.
            return GetMulticodePresents().Sum(present => present.GetPrice() * present.MulticodeCount);
        }

        public int GetMulticodePresentsCount() {
            // Total units selected across all presents, not the number of distinct presents.
            return GetMulticodePresents().Sum(present => present.MulticodeCount);
        }
        public void OnClickedAddPresentInMulticode(Present present) {
            // The whole selection is capped at 20 units in total.
            if (GetMulticodePresentsCount() >= 20) {
                ApplicationMessage.CreateOkMessage(MessageLogicType.Default, I18N.PRESENTS_MULTICODE_LIMIT);
                return;
            }

            // The start present is blocked while the model says it can't be used now; an empty
            // reason blocks it silently, without a message.
            if (present.Id == Engine.Instance.Model.StartPresentId && !Engine.Instance.Model.CanUseStartPresentNow)
            {
                string message = Engine.Instance.Model.CantUseStartPresentReason;
                LpLogger.LOG_I("Can't validate present now: " + message);
                if(string.IsNullOrEmpty(message))
                    return;

                ApplicationMessage.CreateOkMessage(MessageLogicType.CantUseStartPresentReason, message);
                return;
            }
            if (present.MoveToHiddenAfterUse) {
                // && binds tighter than ||. An AvailableCount of int.MinValue means no stated
                // limit, and then a present that moves to hidden after use may still be selected
                // at most once. A present that does not move to hidden has no cap at all when its
                // count is int.MinValue.
                if (present.MulticodeCount >= present.AvailableCount && present.AvailableCount != int.MinValue || present.AvailableCount == int.MinValue && present.MulticodeCount >= 1) {
                    ApplicationMessage.CreateOkMessage(MessageLogicType.Default, I18N.CANNOT_USE_MORE_THAN_ONE_PRESENT_MULTICODE);
                    return;
                }
            }
            else if (present.MulticodeCount >= present.AvailableCount && present.AvailableCount != int.MinValue) {
                ApplicationMessage.CreateOkMessage(MessageLogicType.Default, I18N.CANNOT_USE_MORE_THAT_PRESENTS_MULTICODE);
                return;
            }

            // Same total as GetMulticodePresentsPrice, plus one more unit of this present. With
            // 100 points already selected, a 30-point present and a balance of 120, the total of
            // 130 exceeds 120 and the add is refused.
            var priceForPresents = GetMulticodePresents()
                .Aggregate(0, (current, pr) => current + pr.GetPrice() * pr.MulticodeCount);
            priceForPresents += present.GetPrice();

            if (Engine.Instance.Model.GetPointsAmount() < priceForPresents) {
                ApplicationMessage.CreateOkMessage(MessageLogicType.NotEnoughPointsForPresent, I18N.NOT_ENOUGH_POINTS_MULTICODE);
                return;
            }

            // The count rises only after every check has passed, and the frontend is told the new
            // value.
            present.MulticodeCount += 1;
            Frontend.UpdateMulticodeCount(present);
        }

        public void OnClickedRemovePresentInMulticode(Present present) {
            // The count never goes below zero; a remove at zero still refreshes the frontend so
            // the shown value matches the model.
            if (present.MulticodeCount == 0) {
                Frontend.UpdateMulticodeCount(present);
                return;
            }
            present.MulticodeCount -= 1;
            Frontend.UpdateMulticodeCount(present);
        }
    }
}
