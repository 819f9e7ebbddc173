/*
 * Handles application-level events raised by the frontend. These cover the app lifecycle, the
 * delivery checkout flow, leaving social-network and validation card screens, the rate-on-market
 * prompt, SMS donations and a few small query helpers. Most handlers read or change the shared
 * Engine.Instance.Model, then ask Frontend to redraw or navigate and ask Engine to schedule a sync
 * or a save. Delivery checkout starts in StartDeliveryOrder, which shows a form or skips it. It
 * then continues in OnClickedCompleteCheckoutButtonOnDeliveryFormScreen, which stores the valid
 * answers and checks the zip code, then either saves the delivery info or focuses the first wrong
 * answer. Many handlers catch exceptions and log them instead of passing them on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using BackendLibrary.Backend;
using BackendLibrary.Backend.Blackbox;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.EngineFolder.Persistence;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Forms;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.Network;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Frontend;
using BackendLibrary.LogFolder;
using BackendLibrary.PlatformConfiguration;
using BackendLibrary.QuestionProxy;
using BackendLibrary.SocialNetworks;
using BackendLibrary.SocialNetworks.Facebook;
using BackendLibrary.SocialNetworks.Vkontakte;
using BackendLibrary.Utils.i18n;
using Newtonsoft.Json;

namespace BackendLibrary
{
    /// <summary>
    /// Главный класс логики приложения на бекенде.
    /// </summary>
    public partial class LpBackend
    {
        /// <summary>
        /// Starts delivery checkout and chooses the next step from how many delivery and pick-up
        /// questions the menu has; a null list counts as zero. With none of either, checkout
        /// completes at once with empty lists. With only one kind, Type is set to match and that
        /// form is shown. With both, the user is asked to choose. Example: 3 delivery questions and
        /// 0 pick-up questions set Type to Delivery and show the delivery form with
        /// DeliveryFormText.
        /// </summary>
        void StartDeliveryOrder()
        {
            // The comparison is strictly greater-than, so a subtotal exactly equal to the minimal
            // amount is allowed to continue.
            if (Engine.Instance.Model.Menu.MinimalDeliveryOrderAmount > Engine.Instance.Model.Menu.SubtotalPrice())
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.DeliveryUnavailableMinimalOrder, I18N.DELIVERY_UNVAILABLE_MINIMAL_ORDER());
            }
            else
            {
                // Runs before the question lists are counted and before any form is shown or
                // checkout is completed.
                Engine.Instance.Model.Menu.ApplyAnswersFromModelQuestions();

                var deliveryQuestionsCount = Engine.Instance.Model.Menu.DeliveryQuestions == null ? 0 : Engine.Instance.Model.Menu.DeliveryQuestions.Count;
                var pickUpQuestionsCount = Engine.Instance.Model.Menu.PickUpFormQuestions == null ? 0 : Engine.Instance.Model.Menu.PickUpFormQuestions.Count;
                
                if (deliveryQuestionsCount == 0 && pickUpQuestionsCount == 0)
                {
                    Engine.Instance.Model.Menu.Type = Menu.DeliveryType.Delivery;

                    // With empty lists the zip-code loop in the checkout handler has nothing to
                    // check, and no form screen is shown to the user.
                    OnClickedCompleteCheckoutButtonOnDeliveryFormScreen(new List<Question>(), new List<IQuestionProxy>(), true);
                }
                else if (deliveryQuestionsCount != 0 && pickUpQuestionsCount == 0)
                {
                    Engine.Instance.Model.Menu.Type = Menu.DeliveryType.Delivery;
                    
                    Frontend.ShowDeliveryOrderFormScreen(Engine.Instance.Model.Menu.DeliveryQuestions, Engine.Instance.Model.Menu.DeliveryFormText);
                }
                else if (deliveryQuestionsCount == 0 && pickUpQuestionsCount != 0)
                {
                    Engine.Instance.Model.Menu.Type = Menu.DeliveryType.PickUp;
                    
                    Frontend.ShowDeliveryOrderFormScreen(Engine.Instance.Model.Menu.PickUpFormQuestions, Engine.Instance.Model.Menu.PickUpFormText);
                }
                else if (deliveryQuestionsCount != 0 && pickUpQuestionsCount != 0)
                {
                    // In this branch Type is not set here; the choice between delivery and pick-up
                    // is left to the message.
                    ApplicationMessage.CreateChooseDeliveryFormMessage();
                }
            }
        }

        /// <summary>
        /// Saves the answers that are already correct, for use while not all answers of the form are correct.
        /// </summary>
        public void TemporarySaveDeliveryForm(List<Question> questions, List<IQuestionProxy> questionProxies)
        {
            // Each non-null answer that passes IsAnswerCorrect is written into EnteredAnswer of
            // the question with the same QuestionId. An answer that is missing or fails the check
            // leaves the question's earlier EnteredAnswer in place, so partly filled forms keep
            // their valid fields.
            foreach (var questionProxy in questionProxies)
            {
                var answer = questionProxy.GetAnswer();
                if (answer != null && LpBackendUtils.IsAnswerCorrect(answer, questions, isDelivery: false))
                {
                    Question.GetQuestion(answer.QuestionId, questions).EnteredAnswer = answer;
                }
            }
        }

        /// <summary>
        /// Steps run in a fixed order: analytics, the offline check, the temporary save, the
        /// zip-code check, then full validation. Each failure returns early with a message, so
        /// nothing after it runs.
        /// </summary>
        public void OnClickedCompleteCheckoutButtonOnDeliveryFormScreen(List<Question> questions, List<IQuestionProxy> answers, bool eulaChecked = true)
        {
            try
            {
                Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.DeliveryFormScreen, I18N.GetKeyByValue(I18N.COMPLETE_CHECKOUT),
                        new AnalyticsOption(AnalyticsOption.ButtonText, I18N.COMPLETE_CHECKOUT));

                // When offline, the handler returns before anything is saved or checked.
                if (Engine.NetworkState == NetworkState.NoInternetConnection)
                {
                    ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
                    return;
                }

                #region Check zip code

                // Must run before the zip loop, because that loop reads EnteredAnswer rather than
                // the proxies. A zip answer that fails validation therefore leaves its earlier
                // value in place for the check.
                TemporarySaveDeliveryForm(questions, answers);
                foreach (var question in questions)
                {
                    // The zip check needs all three conditions: a question tagged as Zip, a
                    // non-null ZipCodes list and an entered answer. When ZipCodes is null, the
                    // check is skipped entirely.
                    if (question.MetaData == QuestionMeta.Zip && Menu.ZipCodes != null && question.EnteredAnswer != null)
                    {
                        try
                        {
                            // A value that does not convert to an int, such as text with letters
                            // or a number beyond the int range, throws and ends in the catch
                            // below. That case shows the same "zip unavailable" message as an
                            // unlisted code. Example: "12345" passes only if 12345 is in ZipCodes,
                            // while "12a45" is refused through the catch.
                            var answerValue = Convert.ToInt32(question.EnteredAnswer.ToString());
                            if (!Menu.ZipCodes.Contains(answerValue))
                            {
                                ApplicationMessage.CreateOkMessage(MessageLogicType.DeliveryUnvailableZipCode, I18N.DELIVERY_UNVAILABLE_ZIP_CODE);
                                return;
                            }
                        }
                        catch
                        {
                            ApplicationMessage.CreateOkMessage(MessageLogicType.DeliveryUnvailableZipCode, I18N.DELIVERY_UNVAILABLE_ZIP_CODE);
                            return;
                        }
                    }
                }

                #endregion

				// Delivery info is saved only when every answer passes. Otherwise nothing is saved
				// here beyond the temporary save above.
				if (LpBackendUtils.CheckAllAnswersCorrect(answers, questions, true))
				{
                    LpBackendUtils.SaveDeliveryInfoAnswers(answers.Select(questionProxy => questionProxy.GetAnswer()).ToList(), questions);
				}
				else
				{
					// Focus moves to the first incorrect answer when one is found. The message is
					// shown even if none is found.
					var firstIncorrectAnswer = LpBackendUtils.GetFirstIncorrectAnswer(answers, questions);
					
					if (firstIncorrectAnswer != null)
					{
						firstIncorrectAnswer.SetFocusToAnswer();
					}
					
					ApplicationMessage.CreateOkMessage(MessageLogicType.EnterCorrectAnswersForQuestions, I18N.PERSONAL_INFO_SCREEN_ENTER_CORRECT_INFO);
				}
			}
            catch (Exception ex)
            {
                // Every exception in this handler is logged as a warning and not rethrown, so the
                // caller never sees a failure.
                LpLogger.LOG_W("OnClickedNextButtonOnPersonalInfoScreen", ex);
            }
        }

        #region Location mehtods
        
        /// <summary>
        /// Reads the persisted flag on every access; nothing is cached in this class.
        /// </summary>
        public bool WPCanUseGeolocation
        {
            get
            {
                return Engine.Instance.PersistenceFields.WPCanUseGeolocation;
            }
        }

        #endregion
        
        /// <summary>
        /// Keeps the local field and the model flag in step. IsEulaTextAgreeChecked reads only the
        /// local field.
        /// </summary>
        public void OnCheckEulaTextAgree(bool value)
        {
            _eulaTextAgreeChecked = value;
            Engine.Instance.Model.IsEulaChecked = value;
        }

        public bool IsEulaTextAgreeChecked()
        {
            return _eulaTextAgreeChecked;
        }
        
        /// <summary>
        /// The unhandled-exception hook is attached first, so failures during Engine.Instance.Start
        /// are also routed to it. The loading screen is shown before the engine starts, and the
        /// opened event is logged after it.
        /// </summary>
        public void OnApplicationStarted()
        {
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            Frontend.ShowLoadingScreen();
            Engine.Instance.Start();
            Engine.Instance.Analytics.APPLICATION_OPENED();
            PlatformConfiguration.SetNetworkChangesHandler();
        }

        private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            // Unsubscribes before handling, so a second unhandled exception does not enter this
            // handler again through the same subscription.
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomainOnUnhandledException;
            LpUnhandledExceptionHandler.StartLpUnhandledExceptionHandler(sender, args.ToString(), args.ExceptionObject.ToString());
        }

        /// <summary>
        /// Вызывается при закрытии приложения.
        /// </summary>
        public void OnApplicationClosed()
        {
            // Only NullReferenceException is caught here; any other exception from Stop or
            // analytics goes to the caller.
            try
            {
                Engine.Instance.Stop();
                // Analytics itself is null-checked, but CurrentAnalyticsSession is not; a null
                // there ends in the catch below.
                if (Engine.Instance.Analytics != null)
                {
                    Engine.Instance.Analytics.APPLICATION_CLOSED();
                    Engine.Instance.Analytics.CurrentAnalyticsSession.EndSession();
                }
            }
            catch (NullReferenceException e)
            {
                LpLogger.LOG_W("Cant complete OnApplicationClosed method", e);
            }
        }

        /// <summary>
        /// Вызывается при развертывании приложения из минимизированного состояния.
        /// </summary>
        public void OnApplicationResumed()
        {
            try
            {
                // Resuming while one of these three screens is current is ignored completely: no
                // analytics event, no engine resume and no like checks.
                var screenType = Frontend.GetCurrentScreenType();
                if (screenType == ApplicationScreenType.ExternalRegistrationStartScreen
                    || screenType == ApplicationScreenType.ExternalRegistrationFormScreen
                    || screenType == ApplicationScreenType.SmsAuthorizationScreen)
                {
                    return;   
                }
                
                Engine.Instance.Analytics.APPLICATION_RESUMED();
                Engine.Instance.OnApplicationResumed();

                // While the initial load is still running, the social like checks are skipped.
                if (Engine.IsInitialLoading())
                {
                    return;
                }
                
                // Facebook
                try
                {
                    if (IsLoggedIn(SocialAccount.SocialNetworkType.Facebook))
                    {
                        foreach (var like in FacebookAccount.Likes)
                        {
                            var card = (FollowGroupFacebookCard)GetCard(like.CardId);
                            FacebookLike.CheckUserJoinedFacebook(card.GroupId, card.SuccessMessage, card.Id, FacebookAccount, false);
                        }
                    }
                }
                catch (Exception e)
                {
                    LpLogger.LOG_E("OnApplicationResumed(): Cant check like Facebook", e);
                }

                // Vkontakte
                try
                {
                    if (IsLoggedIn(SocialAccount.SocialNetworkType.Vkontakte))
                    {
                        foreach (var like in VkontakteAccount.Likes)
                        {
                            if (like.NeedToCheckLike)
                            {
                                var card = (FollowGroupVkontakteCard)GetCard(like.CardId);
                                if (card != null)
                                {
                                    VkontakteLike.CheckUserJoinedVkontakte(card.Link, card.SuccessMessage, card.Id, VkontakteAccount, false);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    LpLogger.LOG_E("OnApplicationResumed(): Cant check like Vkontakte", e);
                }
            }
            catch (Exception e)
            {
                // An exception outside the two inner blocks is reported to FailEventsHandler as a
                // failure during initial loading.
                LpLogger.LOG_E("OnApplicationResumed(): backend exception", e);
                FailEventsHandler.OnFailedDuringInitialLoading();
            }
        }

        /// <summary>
        /// Вызывается когда приложение минимизируется (выбрано меню навигации, поступил звонок и т.д.)
        /// </summary>
        public void OnApplicationDeactivated()
        {
            // Uses the same three-screen skip as OnApplicationResumed, so pausing and resuming on
            // those screens is ignored on both sides.
            var screenType = Frontend.GetCurrentScreenType();
            if (screenType == ApplicationScreenType.ExternalRegistrationStartScreen
                || screenType == ApplicationScreenType.ExternalRegistrationFormScreen
                || screenType == ApplicationScreenType.SmsAuthorizationScreen)
            {
                return;   
            }
                
            if (Engine.Instance.Analytics != null)
            {
                Engine.Instance.Analytics.APPLICATION_PAUSED();
            }

            Engine.Instance.OnApplicationMinimized();
        }

        /// <summary>
        /// Вызывается при выходе с экрана какого-либо купона со вступлением в группу (Facebook).
        /// </summary>
        public void OnExitFollowGroupFacebookScreen(FollowGroupFacebookCard card, Like like, bool isUserJoinedGroup)
        {
            try
            {
                // Nothing happens when like is null. Otherwise the card is looked up again by its
                // id and hidden, the sections are re-sorted, and the main screen is redrawn. A
                // sync is scheduled whether or not the user joined the group.
                if (like != null)
                {
                    Engine.Instance.Model.MoveCardFromShownToHidden(GetCard(card.Id));
                    Engine.Instance.Model.SortSections();
                    
                    Frontend.UpdateMainScreen(false);
                    Engine.ScheduleSyncImmediately();

                    if (isUserJoinedGroup)
                    {
                        Frontend.ShowPopup(card.SuccessMessage);
                    }
                }
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("OnExitFollowGroupFacebookScreen", e);
            }
        }

        /// <summary>
        /// Вызывается при выходе с экрана какого-либо купона со вступлением в группу (Vkontakte).
        /// </summary>
        public void OnExitFollowGroupVkontakteScreen(bool isUserJoinedGroup, string successText, int cardId)
        {
            try
            {
                // The like is found by card id. The card is hidden and the screen redrawn only if
                // it is still in ShownCards, but the sync and popup still follow whenever a like
                // exists.
                var foundLike = VkontakteAccount.FindLikeByCardId(cardId);
                if (foundLike != null)
                {
                    if (Engine.Instance.Model.ShownCards.Contains(GetCard(cardId)))
                    {
                        Engine.Instance.Model.MoveCardFromShownToHidden(GetCard(cardId));
                        Engine.Instance.Model.SortSections();

                        Frontend.UpdateMainScreen(false);   
                    }
                    
                    Engine.ScheduleSyncImmediately();
                    
                    if (isUserJoinedGroup)
                    {
                        Frontend.ShowPopup(successText);
                    }
                }
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("OnExitFollowGroupVkontakteScreen", e);
            }
        }

        /// <summary>
        /// Вызывается при выходе с экрана какого-либо купона со подпиской на инстаграм.
        /// </summary>
        public void OnExitFollowInstagramScreen(bool isUserJoinedGroup, FollowInstagramCard card)
        {
            try
            {
                // The card is hidden on any exit while it is shown, whether or not the user
                // followed. A like, a sync and the popup happen only when isUserJoinedGroup is
                // true, and each such exit adds a new Like to InstagramLikes.
                if (Engine.Instance.Model.ShownCards.Contains(card))
                {
                    Engine.Instance.Model.MoveCardFromShownToHidden(card);
                    Engine.Instance.Model.SortSections();

                    Frontend.UpdateMainScreen(false);
                }
                
                if (isUserJoinedGroup)
                {
                    Engine.Instance.Model.InstagramLikes.Add(
                        new Like(card.Id, card.PageId, true, true));
                    
                    Engine.ScheduleSyncImmediately();
                    
                    Frontend.ShowPopup(card.SuccessMessage);
                }
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("OnExitFollowInstagramScreen", e);
            }
        }

        /// <summary>
        /// Вызывается при выходе с экрана купона со подпиской на Tripadvisor и загрузке страницы купона.
        /// </summary>
        public void OnHtmlLoadedOnAddReviewTripadvisorScreen(string html, int cardId)
        {
            try
            {
                var card = GetCard(cardId);
                // Each of the three checks returns silently: the card is not a Tripadvisor review
                // card, the html is empty, or the html shows no left review.
                if (!(card is AddReviewTripadvisorCard))
                {
                    return;
                }
                
                if (string.IsNullOrEmpty(html))
                {
                    return;
                }
                
                if (!AddReviewTripadvisorCard.CheckHtmlForLeavedReview(html))
                {
                    return;
                }

                // Storing the like and scheduling the sync are passed as the message's action
                // rather than run directly in this method.
                ApplicationMessage.CreateOkMessage(MessageLogicType.JoinTripadvisorSuccess, (card as AddReviewTripadvisorCard).SuccessMessage,
                    () =>
                    {
                        Engine.Instance.Model.UserLikeTripadvisor = new Like(cardId, "", true, true);
                        Engine.ScheduleUberSync();
                    });
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("OnHtmlLoadedOnAddReviewTripadvisorScreen", e);
            }
        }

        /// <summary>
        /// Called when leaving the bonus card validation screen.
        /// </summary>
        public void OnExitFromBonusCardValidationScreen()
        {
            // Every multicode present has its MulticodeCount reset to 0 before the validation flag
            // is cleared and the main screen is shown.
            foreach (var present in GetMulticodePresents())
            {
                present.MulticodeCount = 0;
            }
            
            Engine.IsOnValidationScreen = false;
            Engine.ScheduleThreeSyncWithSleep();
            Frontend.ShowMainScreen();
        }

        /// <summary>
        /// Called when leaving the discount card validation screen.
        /// </summary>
        public void OnExitFromDiscountCardValidationScreen()
        {
            Engine.IsOnValidationScreen = false;
            Frontend.ShowMainScreen();
            Engine.ScheduleUberSync();
        }

        /// <summary>
        /// Called when leaving the present validation screen. If the present is moved to hidden after use, a teaspoon validation navigates back once, otherwise back two screens.
        /// </summary>
        public void OnExitFromPresentValidationScreen(int presentId, bool isTeaspoonValidation = false)
        {
            // The validation flag is cleared and the sync is scheduled before the card check, so
            // both happen even when the present has disappeared. Navigation then follows these
            // rules: a present with MoveToHiddenAfterUse on a teaspoon validation goes back one
            // screen; every other case goes back two.
            Engine.Instance.MessageCenter.TryToShowNextMessage();
            var card = GetCard(presentId);
            
            Engine.IsOnValidationScreen = false;
            Engine.ScheduleUberSync();

            if (!(card is Present))
            {
                LpLogger.LOG_W("OnExitFromPresentValidationScreen: present is null. Probably was removed while showing validation screen.");
                Frontend.ShowMainScreen();
                return;
            }
            
            if ((card as Present).MoveToHiddenAfterUse)
            {
                if (isTeaspoonValidation)
                {
                    Frontend.NavigateBack();
                }
                else
                {
                    Frontend.NavigateBackTwoScreens();
                }
            }
            else
            {
                Frontend.NavigateBackTwoScreens();
            }
        }

        public void AskToRateApplicationOnMarketIfNeeded(int presentId)
        {
            // The prompt appears only when NeedToShowRateOnMarketMessage is true and the device is
            // online. When offline, a warning is logged instead. When it is not needed but the
            // device is online, nothing happens.
            if (LpBackendUtils.NeedToShowRateOnMarketMessage(presentId) && Engine.NetworkState != NetworkState.NoInternetConnection)
            {
                // The exit-validation hint is turned off while the rate prompt is shown.
                HintsCenter.NeedToShowExitValidationHint = false;
                LpLogger.LOG_I("Showing rate on market dialog");
                ApplicationMessage.CreateAskToRateAppOnMarketMessage();
            }
            else if (Engine.NetworkState == NetworkState.NoInternetConnection)
            {
                LpLogger.LOG_W("Cant show AskToRateAppOnMarketMessage because of no internet connection");
            }
        }

        public void OnAskToRateAppOnMarketMessageboxButtonPressed(RateAppOnMarketAnswerType answer)
        {
            // The ask timestamp is recorded for every answer. Agree stops future asks and opens
            // the market link. DoNotDisturb stops future asks and starts the hint. Later keeps
            // future asks and starts the hint. Any other value only records the timestamp and the
            // answer.
            Engine.Instance.Model.LastRateOnMarketAskTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow);
            switch (answer)
            {
                case RateAppOnMarketAnswerType.Agree:
                    Engine.Instance.Model.AskToLeaveMarketFeedback = false;
                    Frontend.OpenRateAppOnMarket(Engine.Instance.Model.PartnerInfo.ApplicationsMarketLink);
                    break;
                case RateAppOnMarketAnswerType.DoNotDisturb:
                    Engine.Instance.Model.AskToLeaveMarketFeedback = false;
                    StartShowingExitPresentValidationHint();
                    break;
                case RateAppOnMarketAnswerType.Later:
                    StartShowingExitPresentValidationHint();
                    break;
            }

            Engine.Instance.Model.RateAppOnMarketAnswer = answer;
            // The model is saved before the sync is scheduled, so the stored answer and timestamp
            // go out with it.
            Engine.ScheduleSaveModelImmediately();
            Engine.ScheduleUberSync();
        }
        
        public void PushMessageReceivedWhileAppOpened(string message)
        {
            // The message text is not read; any push received while the app is open only triggers
            // a sync.
            Engine.ScheduleSyncImmediately();
        }

        public bool IsThisIphoneOnIOS7()
        {
            // Platform number 2 is treated as iOS, and only the first character of OSVersion is
            // parsed. Example: "7.1" gives "7", which parses to 7 and returns true; "6.1" returns
            // false. A parse failure is logged and returns false.
            const int iOSPlatformId = 2;
            if (Instance.PlatformConfiguration.PlatformNumber == iOSPlatformId) //is iOS
            {
                var firstSymbol = Instance.PlatformConfiguration.OSVersion.Substring(0, 1);

                try
                {
                    if (float.Parse(firstSymbol) >= 7)
                    {
                        return true;
                    }
                }
                catch
                {
                    LpLogger.LOG_E("LpBackend.IsThisIphoneOnIOS7(): Could not parse to float the 1s symbol of " + Instance.PlatformConfiguration.OSVersion);
                    return false;
                }
            }

            return false;
        }
        
        public void OnPartnerInfoChanged()
        {
        }

        #region SocialMethods

        /// <summary>
        /// An account counts as logged in only when it exists and has a non-empty access token. Any
        /// network type not listed leaves account null and returns false.
        /// </summary>
        public bool IsLoggedIn(SocialAccount.SocialNetworkType socialAccountType)
        {
            SocialAccount account = null;
            switch (socialAccountType)
            {
                case SocialAccount.SocialNetworkType.Facebook:
                    account = FacebookAccount;
                    break;
                case SocialAccount.SocialNetworkType.Twitter:
                    account = TwitterAccount;
                    break;
                case SocialAccount.SocialNetworkType.Vkontakte:
                    account = VkontakteAccount;
                    break;
                case SocialAccount.SocialNetworkType.Odnoklassniki:
                    account = OdnoklassnikiAccount;
                    break;
            }

            return account != null && !string.IsNullOrEmpty(account.AccessToken);
        }

        /// <summary>
        /// Is being called on background thread. Do NOT call UI methods.
        /// </summary>
        public void ApplyTwitterId(string id)
        {
            SocialMethods.ApplyTwitterId(id);
        }

        #endregion
        
        public Message GetMessageById(long id)
        {
            return Engine.Instance.MessageCenter.GetMessageById(id);
        }

        /// <summary>
        /// A form is returned only when both id and version match, and the first match wins. A null
        /// Forms list returns null.
        /// </summary>
        public Form GetFormFromModel(int id, long version)
        {
            if (Engine.Instance.Model.Forms != null)
            {
                return Engine.Instance.Model.Forms.FirstOrDefault(form => form.Id == id && form.Version == version);
            }

            return null;
        }
        
        public void ShowOfflineTooLongMessage()
        {
            ApplicationMessage.CreateOkMessage(MessageLogicType.AllValidationCodesFailedUp, I18N.FAILED_UP_ALL_TEN_VALIDATION_CODES);
        }

        /// <summary>
        /// Returns false when there is no EulaText. It also returns false when some personal-info
        /// question is shown at a time other than AfterAction and the questions for whenShow
        /// contain no email field. In every other case it returns true. Example: if all questions
        /// are AfterAction, the first flag is false, so the result is true.
        /// </summary>
        public bool NeedToShowEulaText(WhenShow whenShow)
        {
            if (string.IsNullOrEmpty(EulaText))
            {
                return false;
            }

            var personalInfoQuestionsHasFieldsBeforeEnter = 
                Instance.PersonalInfoQuestions.Any(question => question.WhenShow != WhenShow.AfterAction);
            var personalInfoQuestionsForScan = GetPersonalInfoQuestions(whenShow);
            var personalInfoQuestionsForScanHasEmail =
                personalInfoQuestionsForScan.Any(question => question.Type == QuestionType.EditEmail);

            if (personalInfoQuestionsHasFieldsBeforeEnter && personalInfoQuestionsForScanHasEmail == false)
            {
                return false;
            }

            return true;
        }

        public bool NeedToShowDeliveryEulaText()
        {
            return !string.IsNullOrEmpty(Menu.DeliveryEula);
        }

        public void OnDeliveryOrderAccepted(string messageFromServer)
        {
            // The loading indicator is hidden first. Clearing the cart, resetting the payment
            // option and saving the model are passed as the message's action.
            Frontend.HideLoadingIndicator();
            
            ApplicationMessage.CreateOkMessage(MessageLogicType.DeliveryCheckoutResult, messageFromServer, () =>
            {
                Frontend.ShowMainScreen();
                Engine.Instance.Model.Menu.SetDeliveryCartEmpty();
                Engine.Instance.Model.Menu.SelectedPaymentOption = Menu.PaymentOptionType.Default;
                Engine.ScheduleSaveModelImmediately();
            }); 
        }

        public void OnClickedToPayBySms(PayBySmsCard payBySmsCard)
        {
            Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.PayBySmsCardScreen, "PAY_WITH_SMS");
            ApplicationMessage.CreateSmsDonationMessage(payBySmsCard);
        }

        public void OnClickedSendDonationSms(string smsText, PayBySmsCard payBySmsCard)
        {
            Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.PayBySmsCardScreen, "SEND_DONATION_SMS");

            int smsAmount;
            // Rejects empty text, non-integer text, zero and negative values with the wrong-price
            // message. Example: "50" passes, while "0", "-5" and "abc" are refused. The original
            // text, not the parsed number, is then inserted into SumText.
            if (string.IsNullOrEmpty(smsText) || !int.TryParse(smsText, out smsAmount) || smsAmount <= 0)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.SmsDonationWrongPrice, I18N.WRONG_PRICE_NO_DESCRIPTION);
                return;
            }

            var sumText = string.Format(payBySmsCard.SumText, smsText);
            Frontend.OpenSendSmsMessageScreen(sumText, payBySmsCard.SmsPhoneNumber);
        }
        
        public bool IsDeliveryCartShowingNeeded()
        {
            // The cart panel is needed only when the "delivery" feature is active and the cart has
            // at least one item; ShowDeliveryCartIfNeeded shows or hides it from this result.
            return IsFeatureActive("delivery") && Menu.GetCartItems().Count > 0;
        }

        public void ShowDeliveryCartIfNeeded()
        {
            if (IsDeliveryCartShowingNeeded())
            {
                Frontend.ShowDeliveryCartPanel();
            }
            else
            {
                Frontend.HideDeliveryCartPanel();
            }
        }
    }
}
