/*
 * Builds the dialogs the application raises and queues them for display. Each static
 * Create…Message method calls Build for the common fields, then adjusts the visual type, answers
 * or extra data, and hands the message to Show, which adds it to the engine's message center. When
 * the user presses a button, the overridden OnPositive, OnNegative and OnNeutral run the stored
 * actions. Selection dialogs requeue the same message after ResetHandled when nothing was chosen,
 * and the feedback dialog does the same after a rejected answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Internal;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.SocialNetworks;
using BackendLibrary.Utils.i18n;
using TorriDor.ModelFolder.Cards.Coupons;

namespace BackendLibrary.Backend.Utils.Messages
{
    /// <summary>
    /// A dialog the application itself raises. Each Create…Message builds one and queues it in
    /// the message center; the given actions run only when the user presses the button.
    /// </summary>
    public class ApplicationMessage : Message
    {
        /// <summary>
        /// Button actions; any of them may be null, and the matching On… override then does
        /// nothing. Several factories set _onPositive after Build because the action needs the
        /// message itself.
        /// </summary>
        private Action _onPositive;
        private Action _onNegative;
        private Action _onNeutral;

        /// <summary>
        /// Present, BankCard, PayBySmsCard, MakePaymentCard, Districts and PresentId carry data for
        /// the platform dialog; each factory sets only the ones its dialog needs.
        /// </summary>
        public Present Present { get; set; }

        public BankCard BankCard { get; set; }

        public PayBySmsCard PayBySmsCard { get; set; }

        public MakePaymentCard MakePaymentCard { get; set; }

        public List<District> Districts { get; set; }

        public int PresentId { get; set; }

        public bool IsCancelable { get; set; }

        /// <summary>
        /// The district dialog may find the district from the device location.
        /// </summary>
        public bool AutoDetectLocation { get; set; }

        public string TextFieldPlaceholder { get; set; }

        /// <summary>
        /// The feedback dialog lets the client pick the outlet (LpBackend.Outlets).
        /// </summary>
        public bool ShowOutlets { get; set; }

        /// <summary>
        /// Every message starts cancelable. Build goes through this constructor, so only
        /// CreateFirstLaunchFailedUpMessage turns it off.
        /// </summary>
        private ApplicationMessage()
        {
            IsCancelable = true;
        }

        /// <summary>
        /// Copies every argument into the message and picks VisualType from what was supplied.
        /// </summary>
        public ApplicationMessage(MessageLogicType logicType, string text, string positiveButtonText, Action onPositive, Action onNegative,
            string title, string neutralButtonText, Action onNeutral, List<Answer> answers, string checkBoxText, Present present,
            BankCard bankCard, string negativeButtonText, List<District> districts, PayBySmsCard payBySmsCard, MakePaymentCard makePaymentCard,
            string html, int presentId, bool showTextField, Action<string> onTextEntered, string textFieldPlaceholder, bool showCheckBox)
            : this()
        {
            LogicType = logicType;
            Text = text;
            Title = title;
            PositiveButtonText = positiveButtonText;
            NegativeButtonText = negativeButtonText;
            NeutralButtonText = neutralButtonText;
            _onPositive = onPositive;
            _onNegative = onNegative;
            _onNeutral = onNeutral;
            Answers = answers;
            CheckBoxText = checkBoxText;
            Present = present;
            BankCard = bankCard;
            Districts = districts;
            PayBySmsCard = payBySmsCard;
            MakePaymentCard = makePaymentCard;
            Html = html;
            PresentId = presentId;
            TextFieldPlaceholder = textFieldPlaceholder;
            // With a text callback, the positive action becomes a wrapper: it first passes the
            // text field's answer to onTextEntered, then runs the original positive action if
            // there was one.
            if (onTextEntered != null)
            {
                var positive = onPositive;
                _onPositive = () =>
                {
                    onTextEntered(GetTextFieldAnswer());
                    if (positive != null)
                    {
                        positive();
                    }
                };
            }
            // The order decides the visual type when several inputs are given: html, then
            // districts, then answers, then a text field, then a check box. For example, answers
            // together with showCheckBox gives MessageWithSelection, although CheckBoxText is
            // still stored.
            if (html != null)
            {
                VisualType = MessageVisualType.HtmlMessage;
            }
            else if (districts != null)
            {
                VisualType = MessageVisualType.SmartSelectDistrictMessage;
            }
            else if (answers != null)
            {
                VisualType = MessageVisualType.MessageWithSelection;
            }
            else if (showTextField || onTextEntered != null)
            {
                // onTextEntered alone is enough to get a text field, even when showTextField is
                // false.
                VisualType = MessageVisualType.MessageWithTextField;
            }
            else if (showCheckBox)
            {
                VisualType = MessageVisualType.MessageWithCheckBox;
            }
            else
            {
                VisualType = MessageVisualType.PlainTextMessage;
            }
        }

        protected override void OnPositive()
        {
            if (_onPositive != null)
            {
                _onPositive();
            }
        }

        protected override void OnNegative()
        {
            if (_onNegative != null)
            {
                _onNegative();
            }
        }

        protected override void OnNeutral()
        {
            if (_onNeutral != null)
            {
                _onNeutral();
            }
        }

        /// <summary>
        /// The common part of every factory: logic type, text, button labels and the positive and
        /// negative actions. The neutral button is left empty; factories that need it set it
        /// afterwards.
        /// </summary>
        private static ApplicationMessage Build(MessageLogicType logicType, string text, string positiveButtonText, Action onPositive,
            string negativeButtonText = null, Action onNegative = null)
        {
            return new ApplicationMessage
            {
                LogicType = logicType,
                Text = text,
                PositiveButtonText = positiveButtonText,
                NegativeButtonText = negativeButtonText,
                _onPositive = onPositive,
                _onNegative = onNegative
            };
        }

        private static void Show(ApplicationMessage message)
        {
            // Queuing is all this does; the message center decides when the dialog appears.
            Engine.Instance.MessageCenter.AddMessage(message);
        }

        /// <summary>
        /// Turns any list into answers, with ids from id and labels from text. The second Answer
        /// argument counts down from 0, so three items get 0, -1 and -2 in input order. A null list
        /// yields an empty one.
        /// </summary>
        private static List<Answer> ToAnswers<T>(IEnumerable<T> items, Func<T, int> id, Func<T, string> text)
        {
            var answers = new List<Answer>();
            var priority = 0;
            foreach (var item in items ?? Enumerable.Empty<T>())
            {
                answers.Add(new Answer(id(item), priority--, text(item)));
            }
            return answers;
        }

        #region common

        /// <summary>
        /// One OK button; closing the dialog any way counts as OK.
        /// </summary>
        public static void CreateOkMessage(MessageLogicType type, string text, Action onOk = null)
        {
            // The same onOk is passed as both the positive and the negative action;
            // NegativeButtonText stays null.
            Show(Build(type, text, I18N.OK, onOk, null, onOk));
        }

        /// <summary>
        /// OK and Cancel; null button texts take the usual ones.
        /// </summary>
        public static void CreateOkCancelMessage(string text, string okText, string cancelText, Action onOk, Action onCancel)
        {
            Show(Build(MessageLogicType.Default, text, okText ?? I18N.OK, onOk, cancelText ?? I18N.CANCEL, onCancel));
        }

        public static void CreateCallToTechsupportMessage(string text)
        {
            // Empty text falls back to the hint, and Cancel has no action. Call hands
            // TechSupportPhoneToCall to the frontend's MakeCall.
            Show(Build(MessageLogicType.CallToTechsupport, string.IsNullOrEmpty(text) ? I18N.CALL_TO_TECHSUPPORT_HINT : text, I18N.CALL,
                () => LpBackend.Instance.Frontend.MakeCall(LpBackend.Instance.TechSupportPhoneToCall), I18N.CANCEL));
        }

        /// <summary>
        /// The first launch could not finish: try again restarts the engine, otherwise the
        /// application closes.
        /// </summary>
        public static void CreateFirstLaunchFailedUpMessage()
        {
            var message = Build(MessageLogicType.FirstLaunchFailedUp, I18N.FAILED_FIRST_LAUNCH_TRY_AGAIN1, I18N.TRY_AGAIN,
                () => LpBackend.Instance.OnClickedTryAgainButtonOnFailedUpScreen(), I18N.EXIT, () => LpBackend.Instance.Frontend.ExitApplication());
            // Set after Build, which always makes messages cancelable.
            message.IsCancelable = false;
            Show(message);
        }

        #endregion

        #region promo codes

        public static void CreateWrongPromoCodeMessage(string text = null)
        {
            // Try again and Cancel each report back to the backend; the cancel hook is the one
            // shared by every promo code dialog.
            Show(Build(MessageLogicType.WrongPromoCode, string.IsNullOrEmpty(text) ? I18N.WRONG_CODE : text, I18N.TRY_AGAIN,
                () => LpBackend.Instance.OnClickedTryAgainButtonOnWrongPromoCodeMessagebox(), I18N.CANCEL,
                () => LpBackend.Instance.OnClickedCancelButtonOnAnyPromoCodeEnteringMessagebox()));
        }

        /// <summary>
        /// A text field for the code; OK checks and sends it.
        /// </summary>
        public static void CreateEnterPromoCodeMessage(string text, string okText, string cancelText)
        {
            // okText and cancelText are used as given, with no default labels here.
            var message = Build(MessageLogicType.PleaseEnterPromoCode, string.IsNullOrEmpty(text) ? I18N.ENTER_PROMO_CODE : text, okText, null,
                cancelText, () => LpBackend.Instance.OnClickedCancelButtonOnAnyPromoCodeEnteringMessagebox());
            message.VisualType = MessageVisualType.MessageWithTextField;
            // Set after Build so the action can read this message's text field; a null answer is
            // sent as an empty string.
            message._onPositive = () => LpBackend.Instance.OnClickedOkButtonOnPromoCodeEnteringMessagebox(message.GetTextFieldAnswer() ?? "");
            Show(message);
        }

        /// <summary>
        /// "Do you have a promo code?": yes opens the code entry.
        /// </summary>
        public static void CreateAskPromoCodeMessage(string text, Action onOk)
        {
            // The backend opens the code entry first, then onOk runs if it was given. "No" has no
            // action.
            Show(Build(MessageLogicType.AskAboutPromoCode, text, I18N.YES, () =>
            {
                LpBackend.Instance.OnClickedEnterPromoCodeButtonOnAskPromoCodeMessage();
                if (onOk != null)
                {
                    onOk();
                }
            }, I18N.NO_PROMO_CODE));
        }

        #endregion

        #region city and language

        /// <summary>
        /// A plain list of the cities; closing without a choice runs onCancel.
        /// </summary>
        public static void CreateOldSelectCityMessage(string text, List<District> cities, string okText, string cancelText, Action onCancel)
        {
            var message = Build(MessageLogicType.OldSelectCity, text, okText, null, cancelText, onCancel);
            message.VisualType = MessageVisualType.MessageWithSelection;
            // Sorted on a copy, so the caller's list keeps its order; a null list gives an empty
            // dialog.
            var sorted = new List<District>(cities ?? new List<District>());
            sorted.Sort(District.PriorityComparator);
            message.Answers = ToAnswers(sorted, city => city.Id, city => city.Name);
            // Set after Build because SelectCity needs the message itself, to read the choice and
            // to requeue it.
            message._onPositive = () => SelectCity(message, onCancel);
            Show(message);
        }

        /// <summary>
        /// The district dialog that can find the district from the location.
        /// </summary>
        public static void CreateSelectCityMessage(string text, List<District> districts, string cancelText, Action onCancel, bool autoDetectLocation = true)
        {
            var message = Build(MessageLogicType.SelectCity, text, I18N.SELECT, null, cancelText, onCancel);
            message.VisualType = MessageVisualType.SmartSelectDistrictMessage;
            var sorted = new List<District>(districts ?? new List<District>());
            sorted.Sort(District.PriorityComparator);
            // Districts and Answers come from the same sorted copy, so the answer order matches
            // the district order.
            message.Districts = sorted;
            message.Answers = ToAnswers(sorted, district => district.Id, district => district.Name);
            message.AutoDetectLocation = autoDetectLocation;
            message._onPositive = () => SelectCity(message, onCancel);
            Show(message);
        }

        /// <summary>
        /// Shared by both city dialogs. A chosen id goes to the backend, and a negative one brings
        /// the same dialog back with its answers and actions unchanged.
        /// </summary>
        private static void SelectCity(ApplicationMessage message, Action onCancel)
        {
            var cityId = message.GetSelectedAnswerId();
            if (cityId < 0)
            {
                // Nothing was chosen: the choice is asked again.
                message.ResetHandled();
                Engine.Instance.MessageCenter.AddMessage(message);
                return;
            }
            LpBackend.Instance.OnSelectedOnSelectCityMessage(cityId);
        }

        public static void CreateSelectLanguageMessage(string text, List<Language> languages, string okText, string cancelText, Action onCancel)
        {
            var message = Build(MessageLogicType.SelectLanguage, text, okText, null, cancelText, onCancel);
            message.VisualType = MessageVisualType.MessageWithSelection;
            // Languages are not sorted; they appear in the order given.
            message.Answers = ToAnswers(languages, language => language.Id, language => language.Name);
            message._onPositive = () =>
            {
                var languageId = message.GetSelectedAnswerId();
                if (languageId < 0)
                {
                    // Same requeue rule as the city dialogs: a negative id shows the dialog again.
                    message.ResetHandled();
                    Engine.Instance.MessageCenter.AddMessage(message);
                    return;
                }
                LpBackend.Instance.OnSelectedOnSelectLanguageMessage(languageId);
            };
            Show(message);
        }

        #endregion

        #region presents and loyalty cards

        public static void CreateRedeemPresentMessage(Present present)
        {
            // The price from present.GetPrice goes into the text, and Present and PresentId are
            // stored for the platform dialog. Cancel has no action.
            var message = Build(MessageLogicType.RedeemPresent, I18N.GET_PRESENT(present.GetPrice()), I18N.REDEEM,
                () => LpBackend.Instance.OnClickedProceedButtonOnRedeemMessageBoxOnPresentScreen(present.Id), I18N.CANCEL);
            message.Present = present;
            message.PresentId = present.Id;
            Show(message);
        }

        public static void CreateRedeemRemotePresentMessage(Present present)
        {
            // The same as the plain redeem dialog, except for its text, its logic type and the
            // backend hook it calls.
            var message = Build(MessageLogicType.RedeemRemotePresent, I18N.GET_REMOTE_PRESENT(present.GetPrice()), I18N.REDEEM,
                () => LpBackend.Instance.OnClickedProceedButtonOnRedeemRemoteMessageBoxOnPresentScreen(present.Id), I18N.CANCEL);
            message.Present = present;
            message.PresentId = present.Id;
            Show(message);
        }

        public static void CreateRedeemPresentSuccessMessage()
        {
            Show(Build(MessageLogicType.RedeemPresentSuccess, I18N.REMOTE_PRESENT_VALIDATION_HINT, I18N.OK, null, null, null));
        }

        /// <summary>
        /// Leaving the present validation screen is confirmed first.
        /// </summary>
        public static void CreateLeavePresentValidationMessage(int presentId)
        {
            var present = Engine.Instance.Model.GetCard(presentId) as Present;
            // The digital variant is used only when the card is a Present whose validation code is
            // neither blank nor exactly "0". A missing card or any other card type gets the plain
            // text.
            var text = present != null && !string.IsNullOrWhiteSpace(present.DigitalValidationCode) && present.DigitalValidationCode != "0"
                ? I18N.CONFIRM_CLOSE_VALIDATION_SCREEN_DIGITAL_VALIDATION
                : I18N.CONFIRM_CLOSE_VALIDATION_SCREEN;
            var message = Build(MessageLogicType.LeavePresentValidationScreen, text, I18N.OK,
                () => LpBackend.Instance.OnExitFromPresentValidationScreen(presentId), I18N.CANCEL);
            message.PresentId = presentId;
            Show(message);
        }

        public static void CreateTeaspoonLeaveValidationMessage(Action onLeave)
        {
            // Shares the logic type of the present validation dialog, but runs the caller's action
            // and stores no present id.
            Show(Build(MessageLogicType.LeavePresentValidationScreen, I18N.CONFIRM_CLOSE_VALIDATION_SCREEN, I18N.OK, onLeave, I18N.CANCEL));
        }

        public static void CreateProceedPayWithPointsMessage(string text, Action onOk)
        {
            // Cancel has no action, and onOk may be null.
            Show(Build(MessageLogicType.ProceedPayWithPoints, text, I18N.OK, onOk, I18N.CANCEL));
        }

        #endregion

        #region feedback and rating

        /// <summary>
        /// Stars and a comment after a visit; showOutlets lets the client pick the outlet.
        /// </summary>
        public static void CreateLeaveFeedbackAfterBonusCardValidationMessage(string text, bool showTextField, bool showOutlets)
        {
            var message = Build(MessageLogicType.LeaveFeedbackAfterBonusCardValidation,
                string.IsNullOrEmpty(text) ? I18N.DO_YOU_WANT_TO_LEAVE_FEEDBACK_AFTER_VISIT : text, I18N.SUBMIT, null, I18N.LEAVE_FEEDBACK_NOT_THIS_TIME);
            // The visual type is set after Build. When showTextField is false, the placeholder is
            // null.
            message.VisualType = MessageVisualType.MessageWithStarsAndTextField;
            message.TextFieldPlaceholder = showTextField ? I18N.FEEDBACK_PLACEHOLDER : null;
            message.ShowOutlets = showOutlets;
            message._onPositive = () =>
            {
                // The stars and comment are read from the platform dialog; if it does not
                // implement the interface, pressing Submit does nothing.
                var feedback = message.PlatformMessage as IMessageWithStarsAndTextField;
                if (feedback == null)
                {
                    return;
                }
                var grade = feedback.GetRatingNumber();
                var comment = feedback.GetTextFieldAnswer();
                if (!IsFeedbackAcceptable(message, grade, comment))
                {
                    return;
                }
                var model = Engine.Instance.Model;
                var outletId = feedback.GetSelectedOutletId();
                // A selected outlet id above 0 wins; otherwise the model's last outlet is used.
                // Example: 0 means none was chosen, so LastOutletId is sent.
                LpBackend.Instance.OnClickedDoneButtonOnFeedbackScreen(comment, grade, 0, 0, outletId > 0 ? outletId : model.LastOutletId);
            };
            Show(message);
        }

        /// <summary>
        /// A feedback needs stars, and a low rating needs a real comment; otherwise the client is
        /// told so and the feedback dialog comes back.
        /// </summary>
        internal static bool IsFeedbackAcceptable(Message feedbackMessage, int grade, string comment)
        {
            string problem = null;
            // The rules apply in order. A grade with no stars at all is rejected first. Then a
            // grade below MinimalFeedbackAfterBCRatingWithoutComment needs a comment that
            // IsFeedbackCommentAdequate accepts. Example with a limit of 4: grade 3 with a blank
            // comment asks why the rating is low, grade 3 with a rejected comment asks for a
            // proper one, and grade 4 needs no comment.
            if (grade <= 0)
            {
                problem = I18N.PLEASE_ENTER_FEEDBACK_RATING;
            }
            else if (grade < LpBackend.Instance.MinimalFeedbackAfterBCRatingWithoutComment && !LpBackendUtils.IsFeedbackCommentAdequate(comment))
            {
                problem = string.IsNullOrWhiteSpace(comment) ? I18N.MUST_LEAVE_COMMENT_WHY_LOW_RATE : I18N.FEEDBACK_ENTER_ADEQUATE_COMMENT;
            }
            if (problem == null)
            {
                return true;
            }
            // Pressing OK on this message, or closing it, requeues the feedback dialog after
            // ResetHandled. The caller must stop on false, as the feedback dialog does.
            CreateOkMessage(MessageLogicType.Default, problem, () =>
            {
                feedbackMessage.ResetHandled();
                Engine.Instance.MessageCenter.AddMessage(feedbackMessage);
            });
            return false;
        }

        public static void CreateAskToRateAppOnMarketMessage()
        {
            var message = Build(MessageLogicType.AskToRateApplicationOnMarket, I18N.PLEASE_LEAVE_COMMENT_IN_APP_STORE, I18N.RATE,
                () => LpBackend.Instance.OnAskToRateAppOnMarketMessageboxButtonPressed(RateAppOnMarketAnswerType.Agree), I18N.LATER,
                () => LpBackend.Instance.OnAskToRateAppOnMarketMessageboxButtonPressed(RateAppOnMarketAnswerType.Later));
            // Build has no neutral button, so "Don't ask again" is added after it; each of the
            // three buttons reports its own answer type.
            message.NeutralButtonText = I18N.DONT_ASK_ME_AGAIN;
            message._onNeutral = () => LpBackend.Instance.OnAskToRateAppOnMarketMessageboxButtonPressed(RateAppOnMarketAnswerType.DoNotDisturb);
            Show(message);
        }

        #endregion

        #region social networks

        public static void CreateAskAboutNativeAppAndroidMessage(SocialAccount.SocialNetworkType type, PositiveButtonClick onPositive, Action onNegative)
        {
            // The PositiveButtonClick delegate is wrapped in an Action, so a null one is skipped.
            Show(Build(MessageLogicType.AskAboutNativeAppAndroid, I18N.NATIVE_APP_RECOMMENDED_ANDROID, I18N.NATIVE_APP_INSTALL_ANDROID,
                () => { if (onPositive != null) onPositive(); }, I18N.NATIVE_APP_NOT_INSTALL_ANDROID, onNegative));
        }

        #endregion

        #region delivery and payments

        public static void CreateConfirmDeliveryOrderMessage(string text, PositiveButtonClick onPositive)
        {
            // Wrapped like the native app dialog; Cancel has no action.
            Show(Build(MessageLogicType.ConfirmDeliveryOrder, text, I18N.OK, () => { if (onPositive != null) onPositive(); }, I18N.CANCEL));
        }

        /// <summary>
        /// Both delivery and pick-up are possible: the client picks the form to fill.
        /// </summary>
        public static void CreateChooseDeliveryFormMessage()
        {
            // The menu is read when a button is pressed, not when the dialog is built. Delivery
            // and Pick-up set Menu.Type before opening the matching form, and Cancel does nothing.
            var message = Build(MessageLogicType.SelectDeliveryType, I18N.CHOOSE_DELIVERY_OPTION, I18N.DELIVERY, () =>
            {
                var menu = Engine.Instance.Model.Menu;
                menu.Type = Menu.DeliveryType.Delivery;
                LpBackend.Instance.Frontend.ShowDeliveryOrderFormScreen(menu.DeliveryQuestions, menu.DeliveryFormText);
            }, I18N.CANCEL);
            message.NeutralButtonText = I18N.PICKUP;
            message._onNeutral = () =>
            {
                var menu = Engine.Instance.Model.Menu;
                menu.Type = Menu.DeliveryType.PickUp;
                LpBackend.Instance.Frontend.ShowDeliveryOrderFormScreen(menu.PickUpFormQuestions, menu.PickUpFormText);
            };
            Show(message);
        }

        /// <summary>
        /// The client picks how to pay the delivery order; the choice is stored on the menu before
        /// onProceed runs.
        /// </summary>
        public static void CreateSelectDeliveryPaymentTypeMessage(Action onProceed)
        {
            var message = Build(MessageLogicType.SelectPaymentType, I18N.SELECT_DELIVERY_PAYMENT_TYPE, I18N.CONTINUE, null, I18N.CANCEL);
            message.VisualType = MessageVisualType.MessageWithSelection;
            // Answer ids are the enum values cast to int, and the chosen id is cast back on
            // Continue. The options are read now, when the dialog is built.
            message.Answers = ToAnswers(Engine.Instance.Model.Menu.PaymentOptions, option => (int) option, PaymentOptionText);
            message._onPositive = () =>
            {
                var selected = message.GetSelectedAnswerId();
                if (selected < 0)
                {
                    message.ResetHandled();
                    Engine.Instance.MessageCenter.AddMessage(message);
                    return;
                }
                Engine.Instance.Model.Menu.SelectedPaymentOption = (Menu.PaymentOptionType) selected;
                if (onProceed != null)
                {
                    onProceed();
                }
            };
            Show(message);
        }

        /// <summary>
        /// Labels for the three known options; any other value shows its enum name.
        /// </summary>
        private static string PaymentOptionText(Menu.PaymentOptionType option)
        {
            switch (option)
            {
                case Menu.PaymentOptionType.BankCardApp:
                    return I18N.PAYMENT_BANK_CARD_APP;
                case Menu.PaymentOptionType.CacheCourier:
                    return I18N.PAYMENT_CACHE_COURIER;
                case Menu.PaymentOptionType.BankCardCourier:
                    return I18N.PAYMENT_BANK_CARD_COURIER;
                default:
                    return option.ToString();
            }
        }

        /// <summary>
        /// The purpose of a donation card is chosen before the payment starts.
        /// </summary>
        public static void CreateSelectPaymentTypeMessage(MakePaymentCard card)
        {
            var message = Build(MessageLogicType.SelectPaymentType, card.PaymentPurposeText, I18N.CONTINUE, null, I18N.CANCEL);
            message.VisualType = MessageVisualType.MessageWithSelection;
            message.MakePaymentCard = card;
            // Purpose ids come from the card; a negative selection requeues the dialog, as in the
            // other selection dialogs.
            message.Answers = ToAnswers(card.PaymentPurposes, purpose => purpose.Id, purpose => purpose.Text);
            message._onPositive = () =>
            {
                var purposeId = message.GetSelectedAnswerId();
                if (purposeId < 0)
                {
                    message.ResetHandled();
                    Engine.Instance.MessageCenter.AddMessage(message);
                    return;
                }
                LpBackend.Instance.OnSelectMakePaymentType(purposeId, card);
            };
            Show(message);
        }

        /// <summary>
        /// SMS donation: the client enters the sum, then the SMS screen opens.
        /// </summary>
        public static void CreateSmsDonationMessage(PayBySmsCard card)
        {
            var message = Build(MessageLogicType.SmsDonation, card.Description,
                string.IsNullOrEmpty(card.PaymentButtonText) ? I18N.PAY : card.PaymentButtonText, null, I18N.CANCEL);
            message.VisualType = MessageVisualType.MessageWithTextField;
            message.PayBySmsCard = card;
            // A default sum of 0 or less leaves the field empty. The raw field text is passed on
            // without parsing.
            message.DefaultTextFieldValue = card.DefaultSum > 0 ? card.DefaultSum.ToString() : "";
            message._onPositive = () => LpBackend.Instance.OnClickedSendDonationSms(message.GetTextFieldAnswer(), card);
            Show(message);
        }

        /// <summary>
        /// A card that needs 3-D Secure: its CVV is asked before paying.
        /// </summary>
        public static void CreateNeed3DSMessage(BankCard card)
        {
            var message = Build(MessageLogicType.Need3DS, I18N.ENTER_CVV_FOR_CARD(card.CardMask), I18N.PAY, null, I18N.CANCEL);
            message.VisualType = MessageVisualType.MessageWithTextField;
            message.BankCard = card;
            message.TextFieldPlaceholder = I18N.CREDIT_CARD_CVV;
            // The entered text goes to the backend as is, together with the card.
            message._onPositive = () => LpBackend.Instance.OnEnterBadBankCardCVV(message.GetTextFieldAnswer(), card);
            Show(message);
        }

        public static void CreateDeleteBankCardMessage(BankCard card)
        {
            // Deletion runs only on OK; Cancel has no action.
            var message = Build(MessageLogicType.DeleteBankCard, I18N.DELETE_THIS_BANK_CARD, I18N.OK,
                () => LpBackend.Instance.OnClickedConfirmDeleteBankCard(card), I18N.CANCEL);
            message.BankCard = card;
            Show(message);
        }

        public static void CreateCVVHintMessage()
        {
            // Only an OK button, with no action.
            Show(Build(MessageLogicType.CVVHint, I18N.WHERE_IS_CVV_HINT, I18N.OK, null));
        }

        #endregion
    }
}
