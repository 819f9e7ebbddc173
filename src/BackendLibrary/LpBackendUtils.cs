/*
 * Connects main-screen card taps, questionnaires, forms, payments and push messages to the backend
 * singletons. Each click handler checks connectivity, feature flags and model state in a fixed
 * order, then does one of three things: it shows an ApplicationMessage, opens a frontend screen,
 * or schedules an engine task that finishes the work later. The answer and form validators trim
 * and check entered text against the RegularExpressions helpers and highlight wrong fields through
 * the proxies. The remaining helpers map form control types to and from server strings, check card
 * numbers, and run the location search. All shared state lives in Engine.Instance.Model,
 * LpBackend.Instance and the static LpBackend.LastObjectId, which several handlers set before
 * opening a screen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Web;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.Backend.ModelFolder.Forms;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.CacheFolder;
using BackendLibrary.FormProxy;
using BackendLibrary.LogFolder;
using BackendLibrary.QuestionProxy;
using BackendLibrary.Utils.i18n;
using TorriDor;
using TorriDor.Utils;
using LpAndroid.Frontend.Helpers;
using Newtonsoft.Json.Linq;
using TorriDor.ModelFolder;
using TorriDor.ModelFolder.Cards.Coupons;
using TorriDor.ModelFolder.Internal;
using System.Text.RegularExpressions;

namespace BackendLibrary
{
    public static class LpBackendUtils
    {
        public static Action ActionAfterAuthorization;

        /// <summary>
        /// Thin wrapper so the click handlers read shorter; the flag name is passed unchanged to
        /// the backend singleton.
        /// </summary>
        private static bool IsFeatureActive(string feature)
        {
            return LpBackend.Instance.IsFeatureActive(feature);
        }

        /// <summary>
        /// Picks one of five outcomes for a bonus card tap: remote-validation text, direct
        /// multicode validation, the multicode cart, zero-sum validation, or the sum input screen.
        /// If the card has no validation codes, it shows the failure message instead. The checks
        /// run in this order, so remote validation wins over everything else.
        /// </summary>
        public static void OnClickedBonusCardOnMainScreen(BonusCard bonusCard)
        {
            LpLogger.LOG_I("BonusCard clicked on main screen: " + bonusCard);
            // With remote validation on, only an informational message is shown, and the card's
            // own codes are not checked at all.
            if (IsFeatureActive("remote-validation"))
            {
                // TextToShowOnValidationScreen is used as a format string whose {0} placeholder
                // receives the backend PublicId.
                ApplicationMessage.CreateOkMessage(MessageLogicType.BonusCardRemoteValidation, string.Format(bonusCard.TextToShowOnValidationScreen, LpBackend.Instance.PublicId));
                return;
            }
            if (bonusCard.HasValidationCodes())
            {
                // In multicode mode, the multicode present count decides the path. With zero
                // presents the card validates straight away; otherwise the cart screen collects
                // the presents first.
                if (Engine.Instance.Model.IsMulticodeActive())
                {
                    if (LpBackend.Instance.GetMulticodePresentsCount() == 0)
                    {
                        bonusCard.TeaspoonValidate();
                        return;
                    }
                    LpBackend.Instance.Frontend.ShowMulticodeCartScreen();
                    return;
                }
                // This flag skips the sum prompt and validates with a purchase amount of 0.
                if (IsFeatureActive("no-sum-enter-on-bc"))
                {
                    bonusCard.Validate(new PurchaseAmount(0));
                    return;
                }
                // The first argument is true whenever the card multiplier differs from 1, so the
                // input screen can adapt to cards that scale the entered sum. The card is passed
                // along so the entered sum can later come back to CheckBonusCardEnteredSum.
                LpBackend.Instance.Frontend.ShowSumInputScreen(bonusCard.Multiplier != 1, I18N.BONUSCARD_SELECT_PRICE, bonusCard);
                return;
            }
            // Reached only when the card has no validation codes left.
            LpLogger.LOG_W("No validation codes for bonus card");
            ApplicationMessage.CreateOkMessage(MessageLogicType.AllValidationCodesFailedUp,
                I18N.FAILED_UP_ALL_TEN_VALIDATION_CODES);
        }

        public static void OnClickedDiscountCardOnMainScreen(DiscountCard discountCard)
        {
            LpLogger.LOG_I("DiscountCard clicked on main screen: " + discountCard);
            discountCard.Validate();
        }

        /// <summary>
        /// Gate order matters: missing codes, then a non-positive points balance, then a stale
        /// sync. The screen opens only if all three pass.
        /// </summary>
        public static void OnClickedPayWithPointsCardOnMainScreen(PayWithPointsCard payWithPointsCard)
        {
            LpLogger.LOG_I("PayWithPointsCard clicked on main screen: " + payWithPointsCard);
            if (!payWithPointsCard.HasValidationCodes())
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.AllValidationCodesFailedUp,
                    I18N.FAILED_UP_ALL_TEN_VALIDATION_CODES);
                return;
            }
            if (Engine.Instance.Model.GetPointsAmount() <= 0)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.NoAnyPointsToPay, I18N.NO_ANY_POINTS_TO_PAY);
                return;
            }
            // A model not synced for over fourteen days gets the backend's offline message instead
            // of the payment screen.
            if (IsOfflineTooLong())
            {
                LpBackend.Instance.ShowOfflineTooLongMessage();
            }
            else
            {
                // The card id is stored in the shared LastObjectId before the screen opens.
                LpBackend.LastObjectId = payWithPointsCard.Id;
                LpBackend.Instance.Frontend.ShowPayWithPointsCardScreen(payWithPointsCard);
            }
        }

        /// <summary>
        /// The present screen opens unconditionally. When the last sync is too old, a popup is then
        /// shown over it, so the user still sees the present.
        /// </summary>
        public static void OnClickedPresentOnMainScreen(Present present)
        {
            LpLogger.LOG_I("Present clicked on main screen: " + present);
            LpBackend.Instance.Frontend.ShowPresentScreen(present);
            if (IsOfflineTooLong())
            {
                LpBackend.Instance.Frontend.ShowPopup(I18N.FAILED_UP_ALL_TEN_VALIDATION_CODES);
            }
        }

        public static void OnClickedOfferOnMainScreen(Offer offer)
        {
            LpLogger.LOG_I("Offer clicked on main screen: " + offer);
            LpBackend.Instance.Frontend.ShowOfferScreen(offer);
        }

        /// <summary>
        /// The button count picks the behaviour: none logs an error, exactly one dials its
        /// ActionText directly, and two or more open a chooser screen.
        /// </summary>
        public static void OnClickedMakeCallCardOnMainScreen(MakeCallCard makeCallCard)
        {
            LpLogger.LOG_I("MakeCallCard clicked on main screen: " + makeCallCard);
            switch (makeCallCard.Buttons.Count)
            {
                case 0:
                    LpLogger.LOG_E("MakeCallCard has no phones. Id: " + makeCallCard.Id);
                    return;
                case 1:
                    // A single button with a null or empty number is treated like having no
                    // phones.
                    if (string.IsNullOrEmpty(makeCallCard.Buttons[0].ActionText))
                    {
                        LpLogger.LOG_E("MakeCallCard has no phones. Id: " + makeCallCard.Id);
                        return;
                    }
                    LpBackend.Instance.Frontend.MakeCall(makeCallCard.Buttons[0].ActionText);
                    return;
                default:
                    LpBackend.Instance.Frontend.ShowMakeCallCardScreen(makeCallCard);
                    return;
            }
        }

        /// <summary>
        /// Needs a connection. A single button either opens a trigger screen, opens the URL
        /// directly, or first fetches a secure token through OpenUrlWithTokenTask. Several buttons
        /// get a chooser screen.
        /// </summary>
        public static void OnClickedOpenUrlCardOnMainScreen(OpenUrlCard openUrlCard)
        {
            LpLogger.LOG_I("OpenUrlCard clicked on main screen: " + openUrlCard);

            if (Engine.NetworkState == NetworkState.NoInternetConnection)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }
            switch (openUrlCard.Buttons.Count)
            {
                case 0:
                    LpLogger.LOG_E("OpenUrlCard has no urls. Id: " + openUrlCard.Id);
                    break;
                case 1:
                    if (string.IsNullOrEmpty(openUrlCard.Buttons[0].ActionText.Replace("http://", "")))
                    {
                        LpLogger.LOG_E("OpenUrlCard has no urls. Id: " + openUrlCard.Id);
                        return;
                    }
                    // Without a secure token type, the URL is opened as is. With one, a loading
                    // indicator is shown and the task builds the final URL asynchronously; that
                    // task is then responsible for the indicator.
                    if (string.IsNullOrEmpty(openUrlCard.SecureTokenType))
                    {
                        if (openUrlCard.IsTriggerCard())
                        {
                            LpBackend.Instance.Frontend.ShowTriggerOpenUrlCardScreen(openUrlCard);
                            return;
                        }
                        // Passes the card's full-browser preference, a fixed false, and the
                        // button's GroupId to the backend opener.
                        LpBackend.Instance.OpenUrl(openUrlCard.Buttons[0].ActionText, openUrlCard.OpenInFullBrowser, false, openUrlCard.Buttons[0].GroupId);
                        return;
                    }
                    else
                    {
                        LpBackend.Instance.Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
                        Engine.ScheduleTaskImmediately(new OpenUrlWithTokenTask(openUrlCard.SecureTokenType, openUrlCard.Buttons[0].ActionText, openUrlCard.OpenInFullBrowser));
                        return;
                    }
                default:
                    LpBackend.Instance.Frontend.ShowOpenUrlCardScreen(openUrlCard);
                    break;
            }
        }

        /// <summary>
        /// Clears an expired invite promo code before deciding whether the network is needed. A
        /// still-valid cached code lets the invite screen open offline.
        /// </summary>
        public static void OnClickedInviteFriendCardOnMainScreen(InviteFriendCard inviteFriendCard)
        {
            LpLogger.LOG_I("InviteFriendCard clicked on main screen: " + inviteFriendCard);
            // Expiry compares the code's millisecond timestamp with the server-adjusted current
            // time; a timestamp equal to now already counts as expired.
            if (Engine.Instance.Model.InviteFriendPromoCode != null && Engine.Instance.Model.InviteFriendPromoCode.ExpirationTimestamp <= LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow))
            {
                LpLogger.LOG_I("Promo code: " + Engine.Instance.Model.InviteFriendPromoCode.Code + " for invite friend has expired");
                Engine.Instance.Model.InviteFriendPromoCode = null;
            }

            if (Engine.NetworkState  == NetworkState.NoInternetConnection)
            {
                // Offline, the screen is blocked only when no usable promo code remains after the
                // expiry check above.
                if (Engine.Instance.Model.InviteFriendPromoCode == null)
                {
                    ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
                    return;
                }
            }
            LpBackend.Instance.Frontend.ShowInviteFriendFirstScreen(inviteFriendCard);
        }

        public static void OnClickedFollowGroupFacebookCardOnMainScreen(FollowGroupFacebookCard followGroupFacebook)
        {
            LpLogger.LOG_I("FollowGroupFacebook clicked on main screen: " + followGroupFacebook);
            if (Engine.NetworkState == NetworkState.NoInternetConnection)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }
            // The card is remembered in CurrentLikedFacebookCard right after the screen is opened,
            // so later code can tell which card the like belongs to.
            LpBackend.Instance.Frontend.ShowLikeFacebookScreen(followGroupFacebook);
            LpBackend.Instance.CurrentLikedFacebookCard = followGroupFacebook;
        }

        public static void OnClickedFollowInstagramCardOnMainScreen(FollowInstagramCard followInstagramCard)
        {
            LpLogger.LOG_I("FollowInstagramCard clicked on main screen: " + followInstagramCard);
            if (Engine.NetworkState == NetworkState.NoInternetConnection)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }
            // The main screen is refreshed before the follow screen opens. The card is then moved
            // from shown to hidden and sections are re-sorted, so the card disappears from the
            // main screen as soon as it is tapped, whatever the user does next.
            LpBackend.Instance.Frontend.UpdateMainScreen(false);
            LpBackend.Instance.Frontend.ShowFollowInstagramScreen(followInstagramCard);
            Engine.Instance.Model.MoveCardFromShownToHidden(followInstagramCard);
            Engine.Instance.Model.SortSections();
        }

        public static void OnClickedFollowGroupVkontakteCardOnMainScreen(
            FollowGroupVkontakteCard followGroupVkontakteCard)
        {
            LpLogger.LOG_I("FollowGroupVkontakte clicked on main screen: " + followGroupVkontakteCard);
            if (Engine.NetworkState == NetworkState.NoInternetConnection)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }
            // Same sequence as the Instagram handler: refresh, open the follow screen, hide the
            // card, and re-sort sections.
            LpBackend.Instance.Frontend.UpdateMainScreen(false);
            LpBackend.Instance.Frontend.ShowFollowGroupVkontakteScreen(followGroupVkontakteCard);
            Engine.Instance.Model.MoveCardFromShownToHidden(followGroupVkontakteCard);
            Engine.Instance.Model.SortSections();
        }

        public static void OnClickedPosOnMapCardOnMainScreen(PosOnMapCard posOnMapCard)
        {
            LpLogger.LOG_I("PosOnMapCard clicked on main screen: " + posOnMapCard);
            LpBackend.Instance.Frontend.ShowPosOnMapCardScreen(posOnMapCard);
        }

        /// <summary>
        /// Offline, the prompt is blocked only when EnteredPromoCode is not -1. With -1 the prompt
        /// is shown even without a connection. The callback passed to the prompt does nothing.
        /// </summary>
        public static void OnClickedEnterPromoCodeCardOnMainScreen(EnterPromoCodeCard enterPromoCodeCard)
        {
            LpLogger.LOG_I("EnterPromoCodeCard clicked on main screen: " + enterPromoCodeCard);
            if (Engine.NetworkState == NetworkState.NoInternetConnection)
            {
                if (Engine.Instance.Model.EnteredPromoCode != -1)
                {
                    ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
                    return;
                }
            }
            ApplicationMessage.CreateAskPromoCodeMessage(enterPromoCodeCard.TextToAskPromoCode, delegate { });
        }

        public static void OnClickedAddReviewTripadvisorCardOnMainScreen(AddReviewTripadvisorCard tripadvisorCard)
        {
            LpLogger.LOG_I("AddReviewTripadvisorCard clicked on main screen: " + tripadvisorCard);
            if (Engine.NetworkState == NetworkState.NoInternetConnection)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }
            LpBackend.Instance.Frontend.ShowFollowTripadvisorScreen(tripadvisorCard);
        }

        /// <summary>
        /// Opens the menu by category count. A missing menu or zero categories shows the
        /// unavailable message. One category goes straight to that category's screen with its
        /// preview images scheduled. More categories open the overview screen.
        /// </summary>
        public static void OnClickedMenuCardOnMainScreen(ShowMenuCard showMenuCard)
        {
            LpLogger.LOG_I("MenuCard clicked on main screen: " + showMenuCard);
            if (Engine.Instance.Model.Menu == null)
            {
                LpLogger.LOG_W("Menu card is on screen, but menu is null");
                ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable, I18N.SORRY_FUNCTION_UNVAILABLE);
                return;
            }
            // SortedCategories is copied into a new list so the count checks and index 0 all read
            // the same snapshot.
            List<BackendLibrary.Backend.ModelFolder.MenuCategory> sortedCategories = new List<BackendLibrary.Backend.ModelFolder.MenuCategory>(Engine.Instance.Model.Menu.SortedCategories);
            if (sortedCategories.Count == 0)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable, I18N.SORRY_FUNCTION_UNVAILABLE);
                return;
            }
            if (sortedCategories.Count == 1)
            {
                Engine.ScheduleLoadMenuCardsPreviewImages(sortedCategories[0]);
                // The single category's id becomes the shared LastObjectId before its screen
                // opens.
                LpBackend.LastObjectId = sortedCategories[0].Id;
                LpBackend.Instance.Frontend.ShowDeliveryCategoryScreen(sortedCategories[0]);
            }
            else
            {
                Engine.ScheduleHighPriorityLoadMenuCategoriesImages();
                LpBackend.Instance.Frontend.ShowDeliveryOrMenuScreen();
            }

            Engine.ScheduleHighPriorityLoadMenuCategoriesImages();
        }

        /// <summary>
        /// Needs a connection and at least one certificate image. With a null or empty image list,
        /// the tap only logs a warning and nothing is shown.
        /// </summary>
        public static void OnClickedShowGiftCertificatesCardOnMainScreen()
        {
            if (Engine.NetworkState == NetworkState.NoInternetConnection)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }
            if (Engine.Instance.Model.GiftCertificateImages != null && Engine.Instance.Model.GiftCertificateImages.Count > 0)
            {
                Engine.ScheduleHighPriorityLoadGiftCertificateImages();
                LpBackend.Instance.Frontend.ShowGiftCertificateImagesScreen();
            }
            else
            {
                LpLogger.LOG_W("ShowGiftCertificatesCard is on screen, but no certificates were found");
            }
        }

        public static void OnClickedPayBySmsCardOnMainScreen(PayBySmsCard payBySmsCard)
        {
            LpLogger.LOG_I("PayBySmsCard clicked on main screen: " + payBySmsCard);
            LpBackend.Instance.Frontend.ShowPayBySmsCardScreen(payBySmsCard);
        }

        public static void OnClickedShowQRCodeCardCardOnMainScreen(ShowQRCodeCard showQrCodeCard)
        {
            LpLogger.LOG_I("ShowQRCodeCard clicked on main screen: " + showQrCodeCard);
            // The card's Text and QRCodeString are passed separately alongside the card itself.
            LpBackend.Instance.Frontend.ShowQRCodeCardValidationScreen(showQrCodeCard.Text, showQrCodeCard.QRCodeString, showQrCodeCard);
        }

        public static void OnClickedFormCardOnMainScreen(FormCard card)
        {
            LpLogger.LOG_I("FormCard clicked on main screen: " + card);
            // Forms need a connection, presumably because the screen loads or submits data online;
            // offline the tap only shows the internet-required message.
            if (Engine.NetworkState == NetworkState.NoInternetConnection)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }
            LpBackend.Instance.Frontend.ShowFormCardScreen(card);
        }

        /// <summary>
        /// True when more than 14 days have passed since the last server sync. 14*24*3600*1000 is
        /// 1,209,600,000 ms, which still fits in an int (max 2,147,483,647), so the constant itself
        /// does not overflow.
        /// </summary>
        public static bool IsOfflineTooLong()
        {
            return LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow) - Engine.Instance.Model.LastSyncTimestampServer > 14*24*3600*1000;
        }

        /// <summary>
        /// Validates one entered answer against its question. Unknown questions and text-only
        /// questions always pass. Text containing "]]" always fails. An answer that is empty after
        /// trimming passes only for optional questions. Every other answer is checked by answer
        /// type with the RegularExpressions helpers, and unlisted types pass.
        /// </summary>
        public static bool IsAnswerCorrect(EnteredAnswer enteredAnswer, List<Question> questions, bool isDelivery = false)
        {
            Question questionOfEnteredAnswer = Question.GetQuestion(enteredAnswer.QuestionId, questions);
            if (questionOfEnteredAnswer == null)
            {
                return true;
            }

            if (questionOfEnteredAnswer.Type == QuestionType.TextOnly)
            {
                return true;
            }

            var answerText = enteredAnswer.ToString();

            // The "]]" test runs on the untrimmed text, before any other check, so it rejects the
            // answer even for optional questions.
            if (answerText.Contains("]]"))
            {
                return false;
            }
                
            answerText = answerText.Trim(' ');

            // A string Value is trimmed in place, so the caller's EnteredAnswer object is modified
            // as a side effect of validation.
            if (enteredAnswer.Value is string)
            {
                enteredAnswer.Value = (enteredAnswer.Value as string).Trim(' ');
            }

            // ToString is read again after the stored value was trimmed; an answer of only spaces
            // therefore counts as empty here.
            if (string.IsNullOrEmpty(enteredAnswer.ToString()))
            {
                return !questionOfEnteredAnswer.Required;
            }

            // A phone answer equal to the trimmed phone prefix alone is treated as not entered.
            // For example, if the prefix is "+7 " and the user typed only "+7", the answer is
            // valid only when the question is optional.
            if (enteredAnswer.ToString() == LpBackend.Instance.PhonePrefix.Trim(' ') &&
                questionOfEnteredAnswer.Type == QuestionType.EditPhone)
            {
                return !questionOfEnteredAnswer.Required;
            }

            // The switch uses the answer's own Type, not the question's Type that the earlier
            // checks used.
            switch (enteredAnswer.Type)
            {
                case QuestionType.EditEmail:
                    return RegularExpressions.IsEmailCorrect(answerText);
                case QuestionType.EditNumber:
                    return RegularExpressions.IsNumberCorrect(answerText);
                case QuestionType.EditPhone:
                    return RegularExpressions.IsPhoneCorrect(answerText);
                case QuestionType.EditText:
                case QuestionType.MutliLineEditText:
                    return RegularExpressions.IsTextCorrect(answerText);
                case QuestionType.Password:
                    return RegularExpressions.IsTextCorrect(answerText);
                case QuestionType.Date:
                    var dateIsCorrect = RegularExpressions.IsDateCorrect(answerText);
                    // For delivery, the date must also parse and be no earlier than today's date
                    // in the partner's time. A well-formed date in the past, or one that fails to
                    // parse, is rejected.
                    if (isDelivery)
                    {
                        if (!dateIsCorrect)
                        {
                            return false;
                        }
                        var parsedDate = LpDateTime.Parse(answerText);
                        if (parsedDate.HasValue)
                        {
                            return parsedDate >= LpDateTime.PartnerNow.Date;
                        }
                        return false;

                    }
                    return dateIsCorrect;
                case QuestionType.Time:
                    return RegularExpressions.IsTimeCorrect(answerText);

                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Same "]]" rejection and space trimming as IsAnswerCorrect, applied before the email
        /// pattern check.
        /// </summary>
        public static bool IsEmailCorrect(string enteredAnswerText)
        {
            if (enteredAnswerText.Contains("]]"))
            {
                return false;
            }
            enteredAnswerText = enteredAnswerText.Trim(' ');
            return RegularExpressions.IsEmailCorrect(enteredAnswerText);
        }

        /// <summary>
        /// Rejects null or empty text, and text in which at least 70% of the characters are digits,
        /// punctuation, spaces or newlines from the listed set. For example, "12345 ok" has 6 such
        /// characters out of 8 (0.75), so it fails; "hello 12" has 3 of 8 (0.375), so it passes.
        /// </summary>
        public static bool IsFeedbackCommentAdequate(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            int numbers = 0;
            for (var i = 0; i < text.Length; i++)
            {
                // Each pass converts the whole string to a new char array just to read one
                // character, so the loop allocates once per character.
                var symbol = text.ToCharArray()[i];
                if ("1234567890.,№;%:?*-=[]{}()!@#$%$^&*/\\‘`\"” \n".Contains(symbol))
                {
                    numbers++;
                }
            }
            return (double) numbers/text.Length < 0.7;
        }

        /// <summary>
        /// Checks every proxy without stopping at the first failure, so all wrong fields get
        /// highlighted in one pass. A null answer counts as wrong but is not logged. An empty list
        /// returns true.
        /// </summary>
        public static bool CheckAllAnswersCorrect(List<IQuestionProxy> questionProxies, List<Question> questions, bool isDelivery = false)
        {
            var allAnswersCorrect = true;
            foreach (var questionProxy in questionProxies)
            {
                var answer = questionProxy.GetAnswer();
                if (answer == null || !IsAnswerCorrect(answer, questions, isDelivery))
                {
                    if (answer != null)
                    {
                        LpLogger.LOG_W("Detected incorret answer: (" + answer + ") for question: " + answer.QuestionId);
                    }
                    questionProxy.HightlightWrongAnswer();
                    allAnswersCorrect = false;
                }
            }

            return allAnswersCorrect;
        }

        /// <summary>
        /// Unlike CheckAllAnswersCorrect, this stops at the first failing proxy, highlights
        /// nothing, and always validates with isDelivery false. Returns null when every answer
        /// passes.
        /// </summary>
        public static IQuestionProxy GetFirstIncorrectAnswer(List<IQuestionProxy> questionProxies,
            List<Question> questions)
        {
            return questionProxies.Select(questionProxy => new {questionProxy, enteredAnswer = questionProxy.GetAnswer()})
                .Where(
                    a =>
                        a.enteredAnswer == null || !IsAnswerCorrect(a.enteredAnswer, questions))
                .Select(a => a.questionProxy).FirstOrDefault();
        }

        /// <summary>
        /// Marks the user authorized, stores the answers, and saves the model. It then either
        /// reopens the personal info screen for required unanswered questions, according to the
        /// first matching feature flag, or goes to the main screen while the data is sent.
        /// </summary>
        public static void SavePersonalInfoAndShowMainScreen(
            List<EnteredAnswer> enteredAnswers, bool canGoBack)
        {
            Engine.Instance.Model.IsUserAuthorized = true;
            Engine.Instance.Model.HasUnsentPersonalInfo = true;
            // Answers are applied before the timestamp and SetCorrectUserDataFlags run, so those
            // flags are computed from the new data.
            Model.ApplyEnteredAnswers(enteredAnswers);
            Engine.Instance.Model.UserDataLastEditTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
            Engine.Instance.Model.SetCorrectUserDataFlags();
            Engine.ScheduleSaveModelImmediately();
            // Only required questions that still have no answer after applying the entered ones
            // cause the screen to reappear.
            var questionsToShow =
                Engine.Instance.Model.GetSortedPersonalInfoQuestions()
                    .Where(question => !question.HasAnswer() && question.Required)
                    .ToList();
            // The three personal-info flags are checked in this order, and the first matching flag
            // decides the reason passed to the screen. Second launch also requires that this is
            // not the first launch in history; after-validation requires a validated bonus card.
            if (LpBackend.Instance.IsFeatureActive("enter-personal-info-at-first-launch") && questionsToShow.Count > 0)
            {
                LpBackend.Instance.Frontend.ShowPersonalInfoScreen(false, WhenShow.FirstLaunch);
                return;
            }

            if (LpBackend.Instance.IsFeatureActive("enter-personal-info-at-second-launch") && questionsToShow.Count > 0 && !Engine.IsFirstLaunchInHistory())
            {
                LpBackend.Instance.Frontend.ShowPersonalInfoScreen(false, WhenShow.SecondLaunch);
                return;
            }

            if (LpBackend.Instance.IsFeatureActive("enter-personal-info-after-validation") && questionsToShow.Count > 0 && Engine.Instance.Model.UserValidatedBonusCard)
            {
                LpBackend.Instance.Frontend.ShowPersonalInfoScreen(false, WhenShow.AfterValidation);
                return;
            }

            // When the user cannot go back and first-launch entry is on, the main screen waits
            // behind a loading indicator until SendUserDataTask finishes. Its callback then hides
            // the indicator, shows the main screen and starts a full sync.
            if (!canGoBack && LpBackend.Instance.IsFeatureActive("enter-personal-info-at-first-launch"))
            {
                Engine.ScheduleTaskImmediately(new SendUserDataTask(()=>
                {
                    LpBackend.Instance.Frontend.HideLoadingIndicator();
                    LpBackend.Instance.Frontend.ShowMainScreen();
                    Engine.ScheduleUberSync();
                }));
                LpBackend.Instance.Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
            }
            else
            {
                // In every other case, the main screen appears immediately, and a plain SyncTask
                // is scheduled after the user data has been sent.
                LpBackend.Instance.Frontend.ShowMainScreen();
                Engine.ScheduleTaskImmediately(new SendUserDataTask(delegate
                {
                    Engine.ScheduleTaskImmediately(new SyncTask());
                }));
            }
        }

        /// <summary>
        /// Attaches the form's answers to its questions, then stores them in the model, saves and
        /// syncs. Each question is reset to null first, so a question missing from enteredAnswers
        /// loses any earlier answer. If several answers share a QuestionId, the first one wins.
        /// </summary>
        public static void SaveEnteredAnswersForFormCard(FormCard card, List<EnteredAnswer> enteredAnswers)
        {
            foreach (var question in card.FormQuestions)
            {
                question.EnteredAnswer = null;
                foreach (var enteredAnswer in enteredAnswers.Where(enteredAnswer => enteredAnswer.QuestionId == question.Id))
                {
                    question.EnteredAnswer = enteredAnswer;
                    break;
                }
            }

            Model.ApplyEnteredAnswers(enteredAnswers);
            Engine.ScheduleSaveModelImmediately();
            Engine.ScheduleUberSync();
        }

        /// <summary>
        /// Parses the typed sum for a bonus card and validates it when it lies in the card's range.
        /// Any failure, whether empty input, a parse error or out of range, logs and shows the
        /// allowed min–max range formatted for the card multiplier.
        /// </summary>
        public static void CheckBonusCardEnteredSum(string enteredSum, BonusCard bonusCard)
        {
            try
            {
                if (string.IsNullOrEmpty(enteredSum))
                {
                    throw new ArgumentException("BonusCard sum is null or empty");
                }

                // Unless the multiplier is 100, everything after the first separator is dropped
                // but the separator itself is kept. For example, "12.50" becomes "12." and "7,9"
                // becomes "7,". PurchaseAmount then receives only the whole part.
                if (enteredSum.Contains(".") && bonusCard.Multiplier != 100)
                {
                    enteredSum = enteredSum.Substring(0, enteredSum.IndexOf(".") + 1);
                }

                if (enteredSum.Contains(",") && bonusCard.Multiplier != 100)
                {
                    enteredSum = enteredSum.Substring(0, enteredSum.IndexOf(",") + 1);
                }

                // The string and multiplier are parsed together; whatever PurchaseAmount throws on
                // bad input ends in one of the two catch blocks below.
                PurchaseAmount purchaseAmount = new PurchaseAmount(enteredSum, bonusCard.Multiplier);
                if (!bonusCard.IsCorrectBonusCardSum(purchaseAmount))
                {
                    throw new ArgumentException("BonusCard is out of range");
                }
                bonusCard.Validate(purchaseAmount);
            }
            catch (ArgumentException)
            {
                LpLogger.LOG_W("Invalid BonusCard sum: " + enteredSum);
                var priceMin = PurchaseAmount.IncreaseCurrencyRanc(bonusCard.PurchaseMin, bonusCard.Multiplier);
                var priceMax = PurchaseAmount.IncreaseCurrencyRanc(bonusCard.PurchaseMax, bonusCard.Multiplier);
                ApplicationMessage.CreateOkMessage(MessageLogicType.ValidationWrongPriceEntered, I18N.WRONG_PRICE(priceMin, priceMax));
            }
            catch (Exception)
            {
                LpLogger.LOG_W("Invalid BonusCard sum: " + enteredSum);
                var priceMin = PurchaseAmount.IncreaseCurrencyRanc(bonusCard.PurchaseMin, bonusCard.Multiplier);
                var priceMax = PurchaseAmount.IncreaseCurrencyRanc(bonusCard.PurchaseMax, bonusCard.Multiplier);
                ApplicationMessage.CreateOkMessage(MessageLogicType.ValidationWrongPriceEntered, I18N.WRONG_PRICE(priceMin, priceMax));
            }
        }

        /// <summary>
        /// Checks a pay-with-points sum in a fixed order. An amount over the points-backed limit
        /// gets its own message. Non-positive or out-of-range amounts show the allowed range. A
        /// valid amount asks for confirmation before validating.
        /// </summary>
        public static void CheckPayWithPointsCardEnteredSum(string enteredSum, PayWithPointsCard payWithPointsCard)
        {
            try
            {
                var purchaseAmount = new PurchaseAmount(enteredSum, payWithPointsCard.Multiplier);

                // The limit check runs before the range check, so an amount that is too large for
                // the points balance always gets the not-enough-points message, even if it is also
                // above PurchaseMax.
                if (purchaseAmount.Amount > payWithPointsCard.AmountLimit)
                {
                    LpLogger.LOG_W("Entered more amount than can pay with points");
                    ApplicationMessage.CreateOkMessage(MessageLogicType.NotEnoughPointsToPay, I18N.NOT_ENOUTH_POINTS_TO_PAY);
                    return;
                }
                
                if (purchaseAmount.Amount <= 0 || purchaseAmount.Amount < payWithPointsCard.PurchaseMin ||
                    purchaseAmount.Amount > payWithPointsCard.PurchaseMax)
                {
                    LpLogger.LOG_W("Entered incorrect amount: " + purchaseAmount);
                    string priceMin = PurchaseAmount.IncreaseCurrencyRanc(payWithPointsCard.PurchaseMin,
                        payWithPointsCard.Multiplier);
                    // The upper bound shown is the smaller of PurchaseMax and AmountLimit. For
                    // example, with PurchaseMax 5000 and AmountLimit 3000, the message offers 3000
                    // as the maximum.
                    string priceMax =
                        PurchaseAmount.IncreaseCurrencyRanc(
                            Math.Min(payWithPointsCard.PurchaseMax, payWithPointsCard.AmountLimit),
                            payWithPointsCard.Multiplier);
                    ApplicationMessage.CreateOkMessage(MessageLogicType.ValidationWrongPriceEntered, I18N.WRONG_PRICE(priceMin, priceMax));
                    return;
                }
                // The card is validated only when the user presses the confirm button. The message
                // text includes the points that this amount would spend.
                ApplicationMessage.CreateProceedPayWithPointsMessage(
                    String.Format(
                        I18N.GET_PRESENT(payWithPointsCard.PointsToSpend(purchaseAmount.Amount))),
                    delegate
                    {
                        payWithPointsCard.Validate(purchaseAmount);
                    });
            }
            catch (ArgumentException)
            {
                LpLogger.LOG_W("Error parsing amount in pay-with-points: " + enteredSum);
                ApplicationMessage.CreateOkMessage(MessageLogicType.ValidationWrongPriceEntered, I18N.WRONG_PRICE_NO_DESCRIPTION);
            }
            
        }

        /// <summary>
        /// The rating prompt needs all five of the following: the install is over one hour old
        /// (3,600,000 ms), the last prompt was over one day ago (86,400,000 ms), the present is not
        /// the start present, the model still allows asking, and the feature flag is on.
        /// </summary>
        public static bool NeedToShowRateOnMarketMessage(int presentId)
        {
            var isFirstInstallTimeShow = LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow) -
                                         Engine.Instance.Model.FirstInstallTimestamp > 3600*1000;
            // For this partner id the install-age condition is dropped; the other four conditions
            // still apply.
            if (LpBackend.Instance.PartnerId == 1579)
            {
                isFirstInstallTimeShow = true;
            }

            var isTheLastShowLongEnough = LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow) - Engine.Instance.Model.LastRateOnMarketAskTimestamp > 24*3600*1000;
            return isFirstInstallTimeShow &&
                   isTheLastShowLongEnough &&
                   presentId != Engine.Instance.Model.StartPresentId &&
                   Engine.Instance.Model.AskToLeaveMarketFeedback &&
                   IsFeatureActive("leave-comment-in-market");
        }

        /// <summary>
        /// True only for the start present when it cannot be used now and the model holds a
        /// non-empty reason to show the user.
        /// </summary>
        public static bool IsNeedToShowCantGetPresentNow(int cardId)
        {
            return cardId == Engine.Instance.Model.StartPresentId &&
                   !Engine.Instance.Model.CanUseStartPresentNow &&
                   !string.IsNullOrEmpty(Engine.Instance.Model.CantUseStartPresentReason);
        }

        /// <summary>
        /// Saves delivery answers first, so they persist even when the connection check then stops
        /// the order. With NormalConnection required, any other network state blocks. The payment
        /// option is then resolved before the order confirmation is shown.
        /// </summary>
        public static void SaveDeliveryInfoAnswers(List<EnteredAnswer> enteredAnswers,
            List<Question> questions)
        {
            Model.ApplyDeliveryEnteredAnswers(enteredAnswers, questions);
            Engine.ScheduleSaveModelImmediately();
            if (Engine.NetworkState != NetworkState.NormalConnection)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }
            // Delivery orders must reach the menu's minimal order amount by subtotal, while
            // pick-up orders skip that check. Both paths end in a confirmation whose OK button
            // calls DeliveryOkClicked. A menu type other than these two does nothing.
            Action proceedButtonAction = delegate
            {
                switch (Engine.Instance.Model.Menu.Type)
                {
                    case BackendLibrary.Backend.ModelFolder.Menu.DeliveryType.Delivery:
                        if (Engine.Instance.Model.Menu.MinimalDeliveryOrderAmount >
                            Engine.Instance.Model.Menu.SubtotalPrice())
                        {
                            ApplicationMessage.CreateOkMessage(MessageLogicType.DeliveryUnavailableMinimalOrder, I18N.DELIVERY_UNVAILABLE_MINIMAL_ORDER());
                            return;
                        }
                        ApplicationMessage.CreateConfirmDeliveryOrderMessage(I18N.CONFIRM_DELIVERY_ORDER,
                            new Message.PositiveButtonClick(DeliveryOkClicked));
                        break;
                    case BackendLibrary.Backend.ModelFolder.Menu.DeliveryType.PickUp:
                        ApplicationMessage.CreateConfirmDeliveryOrderMessage(I18N.CONFIRM_PICKUP_ORDER,
                            new Message.PositiveButtonClick(DeliveryOkClicked));
                        break;
                }
            };
            // With several payment options, the user picks one and the selection message then runs
            // the proceed action. A single option is selected automatically. With a null or empty
            // list, the flow proceeds with no option selected.
            if (Engine.Instance.Model.Menu.PaymentOptions != null && Engine.Instance.Model.Menu.PaymentOptions.Count > 1)
            {
                ApplicationMessage.CreateSelectDeliveryPaymentTypeMessage(proceedButtonAction);
            }
            else if (Engine.Instance.Model.Menu.PaymentOptions != null && Engine.Instance.Model.Menu.PaymentOptions.Count == 1)
            {
                Engine.Instance.Model.Menu.SelectedPaymentOption = Engine.Instance.Model.Menu.PaymentOptions[0];
                proceedButtonAction();
            }
            else
            {
                proceedButtonAction();
            }
        }

        /// <summary>
        /// Schedules the order upload and shows a checkout indicator; hiding the indicator is left
        /// to the task.
        /// </summary>
        private static void DeliveryOkClicked()
        {
            Engine.ScheduleTaskImmediately(new SendDeliveryOrderTask());
            LpBackend.Instance.Frontend.ShowLoadingIndicator(I18N.CHECKOUT_PERFORMING);
        }

        /// <summary>
        /// Only value modulo 60 is printed, zero-padded when it is 0–9, after a fixed "00" minutes
        /// field. For example, 75 gives "00:15" and 7 gives "00:07".
        /// </summary>
        public static string FormatTime(int value)
        {
            string sec = value%60 >= 0 && value%60 < 10 ? "0" + value%60 : "" + value%60;
            return string.Format("{0}:{1}", "00", sec);
        }

        /// <summary>
        /// Luhn checksum over the digits only, so spaces and dashes are ignored. From the rightmost
        /// digit, every second digit is doubled, and e/10 + e%10 adds the digits of each product
        /// (up to 18). The number is valid when the total ends in 0. For example, "18" reverses to
        /// 8,1, which becomes 8 and 2; the sum is 10, so it is valid.
        /// </summary>
        public static bool LuhnCheck(string creditCardNumber)
        {
            if (string.IsNullOrEmpty(creditCardNumber))
            {
                return false;
            }

            return creditCardNumber
                .Where(e => e >= '0' && e <= '9')
                .Reverse()
                .Select((e, i) => (e - 48)*(i%2 == 0 ? 1 : 2))
                .Sum(e => e/10 + e%10)%10 == 0;
        }

        /// <summary>
        /// A leading digit 4, 5 or 6 maps to Visa, MasterCard or Maestro. Failing that, a
        /// case-insensitive brand-name prefix is matched, and anything else is Other. A null
        /// cardNumber makes Regex.IsMatch throw ArgumentNullException.
        /// </summary>
        public static ProductBankCard.Types GetCardType(string cardNumber)
        {
            if (Regex.IsMatch(cardNumber, "^4"))
            {
                return ProductBankCard.Types.Visa;
            }

            if (Regex.IsMatch(cardNumber, "^5"))
            {
                return ProductBankCard.Types.MasterCard;
            }

            if (Regex.IsMatch(cardNumber, "^6"))
            {
                return ProductBankCard.Types.Maestro;
            }

            if (cardNumber.ToLower().StartsWith("visa"))
            {
                return ProductBankCard.Types.Visa;
            }

            if (cardNumber.ToLower().StartsWith("mastercard"))
            {
                return ProductBankCard.Types.MasterCard;
            }

            if (cardNumber.ToLower().StartsWith("maestro"))
            {
                return ProductBankCard.Types.Maestro;
            }

            if (cardNumber.ToLower().StartsWith("dinersclub"))
            {
                return ProductBankCard.Types.DinersClub;
            }

            if (cardNumber.ToLower().StartsWith("americanexpress"))
            {
                return ProductBankCard.Types.AmericanExpress;
            }

            if (cardNumber.ToLower().StartsWith("discover"))
            {
                return ProductBankCard.Types.DiscoverCard;
            }

            return ProductBankCard.Types.Other;
        }

        /// <summary>
        /// Needs a connection. The bills for this card are then fetched by GetBillsTask behind a
        /// loading indicator that the task is expected to clear.
        /// </summary>
        public static void OnClickedBillPaymentCardOnMainScreen(BillPaymentCard billPaymentCard)
        {
            if (Engine.NetworkState == NetworkState.NoInternetConnection)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }

            LpBackend.Instance.Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
            Engine.ScheduleTaskImmediately(new GetBillsTask(billPaymentCard.Id));
        }

        /// <summary>
        /// The push is cached before its actions run, so it is stored even if the actions fail.
        /// Being async void, the caller resumes at the first await and does not observe exceptions
        /// thrown after it.
        /// </summary>
        public static async void OnPushMessageArrived(string message)
        {
            var lpPushMessage = new LpPushMessage(message);
            PushCache.Save(lpPushMessage);
            await new PushMessageArrivedTask(lpPushMessage).DoActions();
        }

        /// <summary>
        /// The push is cached, then it either becomes a system notification when the app is not
        /// showing, or is handed to the backend's in-app handler. In both cases
        /// PushMessageArrivedTask runs its actions afterwards.
        /// </summary>
        public static async void OnDetailedPushMessageArrived(string message, string type, long pushId, long ttl, int cardId, string img)
        {
            var lpPushMessage = new LpPushMessage(message, type, pushId, ttl, cardId, img);
            PushCache.Save(lpPushMessage);
            if (!global::Frontend.LpFrontend.ActivityLifeCycleListener.ApplicationShowing)
            {
                // The notification is created with a null picture byte array, so no image is
                // attached here.
                byte[] pictureBytes = null;
                GcmIntentListenerService.CreateNotification(message, pushId, ttl, cardId, pictureBytes);
            }
            else
            {
                LpBackend.Instance.PushMessageReceivedWhileAppOpened(message);
            }
            await new PushMessageArrivedTask(lpPushMessage).DoActions();
        }

        public static void OnClickedMakePaymentCardOnMainScreen(MakePaymentCard card)
        {
            ApplicationMessage.CreateSelectPaymentTypeMessage(card);
        }

        /// <summary>
        /// Takes the form id and version from the first
        /// "id=&lt;digits&gt;&amp;version=&lt;digits&gt;" match in the URL. For example,
        /// "...?id=12&amp;version=3" loads form 12, version 3. A URL without that pattern makes
        /// matches[0] throw ArgumentOutOfRangeException.
        /// </summary>
        public static void OpenForm(string url)
        {
            var matches = Regex.Matches(url, "id=([0-9]+)&version=([0-9]+)");
            var formId =  int.Parse(matches[0].Groups[1].Value);
            var version = long.Parse(matches[0].Groups[2].Value);

            LpBackend.Instance.Frontend.ShowLoadingIndicator(I18N.LOADING);
            Engine.ScheduleTaskImmediately(new GetFormTask(formId, version));
        }

        /// <summary>
        /// Validates every form field except text blocks, highlighting each wrong one. The first
        /// wrong proxy is returned through the out parameter, or null when everything passes. A
        /// null answer counts as wrong without being logged.
        /// </summary>
        public static bool CheckAllFormAnswersCorrect(List<IFormProxy> formProxies, out IFormProxy firstIncorrectAnswer)
        {
            int wrongAnswersCount = 0;
            var allAnswersCorrect = true;
            firstIncorrectAnswer = null;

            foreach (var formProxy in formProxies)
            {
                var answer = formProxy.GetAnswer();
                if (formProxy.GetField().Type == ControlType.TextBlock)
                {
                    continue;
                }
                if (answer == null || !IsFormAnswerCorrect(formProxy))
                {
                    if (answer != null)
                    {
                        LpLogger.LOG_W("Detected incorret answer: (" + answer + ") for question: " + formProxy.GetField().Id);
                    }
                    formProxy.HightlightWrongAnswer();
                    if (firstIncorrectAnswer == null)
                    {
                        firstIncorrectAnswer = formProxy;
                    }
                    allAnswersCorrect = false;
                    wrongAnswersCount++;
                }
            }

            return allAnswersCorrect;
        }


        /// <summary>
        /// Select fields fail when no answer was chosen. Required non-select fields fail when their
        /// text is empty. Number fields other than spinners must match the number pattern, and
        /// Email, Phone and Number subtypes must match their patterns; everything else passes.
        /// </summary>
        public static bool IsFormAnswerCorrect(IFormProxy proxy)
        {
            var answer = proxy.GetAnswer();
            var field = proxy.GetField();

            if (field.Type == ControlType.Select && answer == null)
            {
                return false;
            }

            // This reads answer.ToString(), so a required non-select field needs a non-null answer
            // here. CheckAllFormAnswersCorrect guarantees that by treating null answers as wrong
            // before calling.
            if (field.Required && field.Type != ControlType.Select && string.IsNullOrEmpty(answer.ToString()))
            {
                return false;
            }

            if (field.Required && field.Type == ControlType.Select && answer == null)
            {
                return false;
            }

            // The answer is cast with "as string", so a non-string answer reaches the number check
            // as null.
            if (field.Type == ControlType.Number && field.Subtype != ControlSubtype.Spinner)
            {
                return RegularExpressions.IsNumberCorrect(answer as string);
            }

            switch (field.Subtype)
            {
                case ControlSubtype.Email:
                    return RegularExpressions.IsEmailCorrect(answer as string);
                case ControlSubtype.Phone:
                    return RegularExpressions.IsPhoneCorrect(answer as string);
                case ControlSubtype.Number:
                    return RegularExpressions.IsNumberCorrect(answer as string);
            }
            return true;
        }

        /// <summary>
        /// Maps server control type strings to ControlType. An unknown string is logged and falls
        /// back to Text, so it cannot be told apart from "text" afterwards.
        /// </summary>
        public static ControlType FormStringToControlType(string type)
        {
            switch (type)
            {
                case "text":
                    return ControlType.Text;
                case "number":
                    return ControlType.Number;
                case "date":
                    return ControlType.Date;
                case "time":
                    return ControlType.Time;
                case "select":
                    return ControlType.Select;
                case "text-block":
                    return ControlType.TextBlock;
                default:
                    LpLogger.LOG_E("Unknown control type from server: " + type);
                    return ControlType.Text;
            }
        }

        /// <summary>
        /// Maps server subtype strings to ControlSubtype. An unknown string is logged and falls
        /// back to Plain.
        /// </summary>
        public static ControlSubtype FormStringToControlSubtype(string sub)
        {
            switch (sub)
            {
                case "plain":
                    return ControlSubtype.Plain;
                case "camel-case":
                    return ControlSubtype.CamelCase;
                case "email":
                    return ControlSubtype.Email;
                case "phone":
                    return ControlSubtype.Phone;
                case "password":
                    return ControlSubtype.Password;
                case "multiline":
                    return ControlSubtype.Multiline;
                case "spinner":
                    return ControlSubtype.Spinner;
                case "dropdown":
                    return ControlSubtype.Dropdown;
                case "radio":
                    return ControlSubtype.Radio;
                case "radio-with-text":
                    return ControlSubtype.RadioWithText;
                case "multiselect":
                    return ControlSubtype.Multiselect;
                case "header":
                    return ControlSubtype.Header;
                case "paragraph":
                    return ControlSubtype.Paragraph;
                case "simple-html":
                    return ControlSubtype.SimpleHtml;
                default:
                    LpLogger.LOG_E("Unknown control subtype from server: " + sub);
                    return ControlSubtype.Plain;
            }
        }
        /// <summary>
        /// Inverse of FormStringToControlType for every known value, so known types round-trip
        /// unchanged; any other value is logged and written as "text".
        /// </summary>
        public static string FormControlTypeToString(ControlType type)
        {
            switch (type)
            {
                case ControlType.Text:
                    return "text";
                case ControlType.Number:
                    return "number";
                case ControlType.Date:
                    return "date";
                case ControlType.Time:
                    return "time";
                case ControlType.Select:
                    return "select";
                case ControlType.TextBlock:
                    return "text-block";
                default:
                    LpLogger.LOG_E("Unknown control type from server: " + type);
                    return "text";
            }
        }

        /// <summary>
        /// Inverse of FormStringToControlSubtype, with "plain" as the fallback, so known subtypes
        /// round-trip unchanged.
        /// </summary>
        public static string FormControlSubtypeToString(ControlSubtype sub)
        {
            switch (sub)
            {
                case ControlSubtype.Plain:
                    return "plain";
                case ControlSubtype.CamelCase:
                    return "camel-case";
                case ControlSubtype.Email:
                    return "email";
                case ControlSubtype.Phone:
                    return "phone";
                case ControlSubtype.Password:
                    return "password";
                case ControlSubtype.Multiline:
                    return "multiline";
                case ControlSubtype.Spinner:
                    return "spinner";
                case ControlSubtype.Dropdown:
                    return "dropdown";
                case ControlSubtype.Radio:
                    return "radio";
                case ControlSubtype.RadioWithText:
                    return "radio-with-text";
                case ControlSubtype.Multiselect:
                    return "multiselect";
                case ControlSubtype.Header:
                    return "header";
                case ControlSubtype.Paragraph:
                    return "paragraph";
                case ControlSubtype.SimpleHtml:
                    return "simple-html";
                default:
                    LpLogger.LOG_E("Unknown control subtype from server: " + sub);
                    return "plain";
            }
        }

        /// <summary>
        /// Returns local matches right away and delivers a fuller list later through
        /// searchCallback. The immediate result holds saved delivery places whose address contains
        /// the text, case-insensitively. The callback receives all saved places, followed by the
        /// results of a geocoding request limited to the process's bounding box.
        /// </summary>
        public static List<Place> GetLocationSearchResults(DOProcess process, string text, Action<List<Place>> searchCallback)
        {
            WebClient client = new WebClient();
            client.DownloadStringCompleted += (sender, args) =>
            {
                // The callback list always starts with every saved delivery place, whatever the
                // search text, and geocoded places are appended after them.
                var tempList = new List<Place>();
                tempList.AddRange(LpBackend.Instance.DOEngine.LastDeliveryPlaces);
                // A failed or cancelled download hands back only the saved places.
                if (args.Error != null || args.Cancelled)
                {
                    searchCallback(tempList);
                    return;
                }
                var data = JObject.Parse(args.Result);
                var results = data["results"] as JArray;

                for (int i = 0; i < results.Count; i++)
                {
                    // Each result is parsed on its own; a result missing any expected field is
                    // skipped silently, and the others are still added.
                    try
                    {
                        var fromSearch = results.ElementAt(i);

                        var address = fromSearch["formatted_address"];
                        var lat = fromSearch["geometry"]["location"]["lat"];
                        var lng = fromSearch["geometry"]["location"]["lng"];

                        var place = new Place
                        {
                            Address = (string) address,
                            Longitude = double.Parse((string) lng, CultureInfo.InvariantCulture),
                            Latitude = double.Parse((string) lat, CultureInfo.InvariantCulture),
                            IsTemporary = false
                        };

                        var addressComponents = fromSearch["address_components"] as JArray;

                        // The zip comes from the address component tagged postal_code; if several
                        // carry that tag, the last one wins.
                        foreach (var addressComponent in addressComponents)
                        {
                            var types = addressComponent["types"] as JArray;
                            if (types.Any(token => token.ToString() == "postal_code"))
                            {
                                place.Zip = addressComponent["long_name"].ToString();
                            }
                        }
                        tempList.Add(place);
                    }
                    catch
                    {

                    }
                }

                searchCallback(tempList);
            };
            
            double lt1, lg1, lt2, lg2;
            // The two coordinate pairs from the delivery engine become the two corners of the
            // request's bounds parameter.
            LpBackend.Instance.DOEngine.GetCenterCoordinate(process, out lt1, out lg1, out lt2, out lg2);
            // The search text is URL-encoded, and the invariant culture keeps decimal points in
            // the coordinates. The request is asynchronous, so the method continues straight to
            // the local filtering below.
            client.DownloadStringAsync(new Uri(Backend.ModelFolder.Server.OutsideUrl(string.Format(CultureInfo.InvariantCulture, "http://maps.googleapis.com/maps/api/geocode/json?address=" +HttpUtility.UrlEncode(text) + "&bounds={0},{1}|{2},{3}", lt1, lg1, lt2, lg2))));


            var returnResult = new List<Place>();
            foreach (var place in LpBackend.Instance.DOEngine.LastDeliveryPlaces)
            {
                if (place.Address.ToLower().Contains(text.ToLower()))
                {
                    returnResult.Add(place);
                }
            }
            // For blank text, the saved list itself is returned, not a copy, so changes the caller
            // makes to it affect the delivery engine's list.
            if (string.IsNullOrWhiteSpace(text))
            {
                returnResult = LpBackend.Instance.DOEngine.LastDeliveryPlaces;
            }

            return returnResult;
        }

        /// <summary>
        /// Opens the process list screen, then deletes all orders already created.
        /// </summary>
        public static void StartNewDOProcess()
        {
            LpBackend.Instance.Frontend.ShowDOProcessesScreen();
            LpBackend.Instance.DOEngine.DeleteAllCreatedOrders();
        }

        /// <summary>
        /// With authorization enabled, a user counts as registered only when a personal info
        /// question tagged as email has an answer. With authorization disabled, every user counts
        /// as registered.
        /// </summary>
        public static bool IsUserRegistered()
        {
            if (IsSocialAuthorizationEnabled())
            {
                return LpBackend.Instance.PersonalInfoQuestions.FirstOrDefault(
                    question => question.MetaData == QuestionMeta.Email && question.HasAnswer()) != null;
            }
            return true;
        }

        private static bool IsSocialAuthorizationEnabled()
        {
            return Engine.Instance.Model.PartnerInfo.IsAuthorizationEnabled;
        }
    }
}
