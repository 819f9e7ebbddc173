/*
 * Handles user actions from the app screens: redeeming presents, entering promo codes, debug
 * actions, choosing language and city, and browsing the delivery menu and cart. Most handlers
 * first report the button press to Engine.Instance.Analytics. They then read or change the shared
 * Engine.Instance.Model and PersistenceFields. Each ends by showing a Frontend screen, raising an
 * ApplicationMessage, or scheduling an engine task. Redeeming a present runs through a chain of
 * guard checks in OnClickedGetPresentOnPresentScreen before it reaches one of the redeem paths.
 * The cart handlers keep an item's order count in step between the menu item and its copy in the
 * category list.
 */
using System;
using System.Linq;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary
{
    public partial class LpBackend
    {
        // Нажатие кнопки посмотреть подарок
        public bool OnClickedGetPresentOnPresentScreen(int presentId)
        {
            // Any exception in the guard chain or the redeem branches is logged and turned into a
            // false result, so the caller never sees a throw from this handler.
            try
            {
                // The press is recorded before any check runs, so analytics counts every attempt,
                // including those rejected below.
                Backend.EngineFolder.Engine.Instance.Analytics.BUTTON_PRESSED(
                    ApplicationScreenType.PresentScreen, I18N.GetKeyByValue(I18N.REDEEM),
                    new Backend.Blackbox.AnalyticsOption(Backend.Blackbox.AnalyticsOption.ButtonText, I18N.REDEEM));

                // The as cast yields null both for an unknown id and for a card that is not a
                // Present, and the null branch below handles both cases.
                var present = Backend.EngineFolder.Engine.Instance.Model.GetCard(presentId) as Backend.ModelFolder.Cards.Coupons.Present;
                if (present == null)
                {
                    LpLogger.LOG_E("Try to validate present but present is null: id = " + presentId);
                    // The screen is left by going back to the main screen, so the user does not
                    // stay on a present that cannot be loaded.
                    Frontend.ShowMainScreen();
                    return false;
                }

                // Разрешаем валидировать сертификат только если у нас достаточно свежая инфа с сервера, в рамках 1 часа
                var isValidateNotAvailable = (present.PresentUseConditionEnableIntervalBeginTimestamp > 0) && ((Backend.EngineFolder.LpDateTime.DateTimeTotalMillis(Backend.EngineFolder.LpDateTime.ServerUtcNow) - Backend.EngineFolder.Engine.Instance.Model.LastSyncTimestampServer) > 1 * 60 * 60 * 1000);

                // The hour limit is 1*60*60*1000 = 3,600,000 ms and applies only to presents with
                // a positive enable-interval timestamp. For example, server now 10,000,000 and
                // last sync 6,000,000 gives 4,000,000, which is over the limit, so validation is
                // blocked.
                if (LpBackendUtils.IsOfflineTooLong() || isValidateNotAvailable)
                {
                    // The same offline message covers both the general offline limit and stale
                    // sync data, and no validation is attempted.
                    ShowOfflineTooLongMessage();
                    return false;
                }

                // A price equal to the balance passes this check. Only a strictly smaller balance
                // is rejected, for example 90 points against a price of 100.
                if (Backend.EngineFolder.Engine.Instance.Model.GetPointsAmount() < present.GetPrice())
                {
                    LpLogger.LOG_I("Not enough points to validate present. Points: " + Backend.EngineFolder.Engine.Instance.Model.GetPointsAmount() + ", PresentPrice: " + present.GetPrice());
                    // The message receives the price through NOT_ENOUGH_POINTS, so it tells the
                    // user the required amount.
                    Backend.Utils.Messages.ApplicationMessage.CreateOkMessage(Backend.Utils.Messages.MessageLogicType.NotEnoughPointsForPresent, I18N.NOT_ENOUGH_POINTS(present.GetPrice()));
                    return false;
                }

                // A DigitalValidationCode of the string "0" is handled the same way as missing
                // validation info.
                if (present.ValidationInfo == null || present.DigitalValidationCode == "0")
                {
                    LpLogger.LOG_W("Present validation info is null, id = " + present.Id);
                    // The user sees the all-codes-used message, and the present is hidden only
                    // when its AvailableCount has reached zero or below.
                    Backend.Utils.Messages.ApplicationMessage.CreateOkMessage(Backend.Utils.Messages.MessageLogicType.AllValidationCodesFailedUp, I18N.FAILED_UP_ALL_TEN_VALIDATION_CODES);

                    // Переносим купон в карты у которых нет активаций
                    if (present.AvailableCount <= 0)
                        Backend.EngineFolder.Engine.Instance.Model.MoveCardFromShownToHidden(present);

                    // The model is saved whether or not the card was moved, so that a move from
                    // shown to hidden is written out right away.
                    Backend.EngineFolder.Engine.ScheduleSaveModelImmediately();

                    return false;
                }

                // This check applies only to the model's start present, and only while the model
                // says it cannot be used now. Any other present skips it.
                if (presentId == Backend.EngineFolder.Engine.Instance.Model.StartPresentId && !Backend.EngineFolder.Engine.Instance.Model.CanUseStartPresentNow)
                {
                    var cantUseStartPresentReason = Backend.EngineFolder.Engine.Instance.Model.CantUseStartPresentReason;
                    LpLogger.LOG_I("Can't validate present now: " + cantUseStartPresentReason);
                    // When no reason text is available, the press is silently rejected, so no
                    // empty message box is shown.
                    if (string.IsNullOrEmpty(cantUseStartPresentReason))
                        return false;
                    Backend.Utils.Messages.ApplicationMessage.CreateOkMessage(Backend.Utils.Messages.MessageLogicType.CantUseStartPresentReason, cantUseStartPresentReason);
                    return false;
                }

                // With remote validation on, this message replaces all of the branches below,
                // including the DO-linked and points cases.
                if (IsFeatureActive("remote-validation"))
                {
                    // Validation does not happen here. It happens later through the remote redeem
                    // message, so the handler still returns false.
                    Backend.Utils.Messages.ApplicationMessage.CreateRedeemRemotePresentMessage(present);
                    return false;
                }

                // This is the only path that returns true: a DO-linked present while no BonusCard
                // is loaded hands off to the get-in-order flow.
                if (present.IsDOLinkedPresent() && BonusCard == null)
                {
                    OnClickedToGetInOrderButton(presentId);
                    return true;
                }
                else if (present.IsDOLinkedPresent() && BonusCard != null)
                {
                    // With a bonus card loaded, the user picks how to redeem. This branch does not
                    // return, so it falls through to the final false.
                    Frontend.ShowPresentRedeemSelectionMessage(present.Id);
                }
                else if (present.IsCardForPoints())
                {
                    // Presents bought with points go through a confirmation message rather than
                    // being validated at once.
                    Backend.Utils.Messages.ApplicationMessage.CreateRedeemPresentMessage(present);
                    return false;
                }
                else
                {
                    // All remaining presents are validated at once through the proceed handler,
                    // without a confirmation message.
                    OnClickedProceedButtonOnRedeemMessageBoxOnPresentScreen(present.Id);
                    return false;
                }

                // Only the DO-linked branch that has a bonus card reaches this line.
                return false;
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("Cant do backend functions on GetPresentButton", e);
                return false;
            }
        }
        /// <summary>
        /// Does the actual validation for a present, either through the teaspoon/multicode path or
        /// through the present's own Validate(false).
        /// </summary>
        public void OnClickedProceedButtonOnRedeemMessageBoxOnPresentScreen(int presentId)
        {
            // A non-Present or unknown id returns the user to the main screen, the same as in the
            // get-present handler.
            var present = Backend.EngineFolder.Engine.Instance.Model.GetCard(presentId) as Backend.ModelFolder.Cards.Coupons.Present;

            if (present == null)
            {
                LpLogger.LOG_E("OnClickedProceedButtonOnRedeemMessageBoxOnPresentScreen() present is null: id = " + presentId);
                Frontend.ShowMainScreen();
                return;
            }

            // When either feature is active, validation goes through BonusCard instead of the
            // present. MulticodeCount is set to 1 first so that one code is requested.
            if (IsFeatureActive("teaspoon-integration") || IsFeatureActive("multicode"))
            {
                present.MulticodeCount = 1;
                BonusCard.TeaspoonValidate();
            }
            else
            {
                // The false argument marks a non-remote validation, as opposed to the remote
                // handler below, which passes true.
                present.Validate(false);
            }
        }
        /// <summary>
        /// Confirms a remote redeem. The present is validated with the remote flag set, and the
        /// success message follows straight away.
        /// </summary>
        public void OnClickedProceedButtonOnRedeemRemoteMessageBoxOnPresentScreen(int presentId)
        {
            var present = Backend.EngineFolder.Engine.Instance.Model.GetCard(presentId) as Backend.ModelFolder.Cards.Coupons.Present;

            if (present == null)
            {
                LpLogger.LOG_E("OnClickedProceedButtonOnRedeemRemoteMessageBoxOnPresentScreen(): present is null: id = " + presentId);
                Frontend.ShowMainScreen();
                return;
            }

            present.Validate(true);
            // The success message is shown right after Validate returns, without checking any
            // result from it.
            Backend.Utils.Messages.ApplicationMessage.CreateRedeemPresentSuccessMessage();
        }

        // Обработка кнопки готово на экране раздачи подарка
        public void OnClickedDoneButtonOnPresentValidationScreen(int presentId)
        {
            // Only records the press and asks for confirmation through a message. Leaving the
            // validation screen is left to that message.
            Backend.EngineFolder.Engine.Instance.Analytics.BUTTON_PRESSED(
                ApplicationScreenType.PresentValidationScreen,
                I18N.GetKeyByValue(I18N.DONE),
                new Backend.Blackbox.AnalyticsOption(Backend.Blackbox.AnalyticsOption.ButtonText, I18N.DONE));
            Backend.Utils.Messages.ApplicationMessage.CreateLeavePresentValidationMessage(presentId);
        }

        // Обработка кнопки платить баллами
        public void OnClickedToPayWithPoints()
        {
            Backend.EngineFolder.Engine.Instance.Analytics.BUTTON_PRESSED(
                ApplicationScreenType.PayWithPointsCardScreen, I18N.GetKeyByValue(I18N.PAY),
                new Backend.Blackbox.AnalyticsOption(Backend.Blackbox.AnalyticsOption.ButtonText, I18N.PAY));

            // Any multiplier other than exactly 1 turns on the live-value display on the sum input
            // screen. For example, a multiplier of 2 gives true and a multiplier of 1 gives false.
            bool isLiveValueMultiplier = Backend.EngineFolder.Engine.Instance.Model.PayWithPointsCard.Multiplier != 1;
            var payWithPointsCard = Backend.EngineFolder.Engine.Instance.Model.PayWithPointsCard;

            // The title is built in two passes. The limit is first formatted with the partner's
            // currency format, and that text then fills the placeholder in SumEnterText.
            var costString = String.Format(Backend.EngineFolder.Engine.Instance.Model.PartnerInfo.CurrencyFormat,
                Backend.EngineFolder.Engine.Instance.Model.PayWithPointsCard.PriceInCurrencyLimit);
            string inputSumFormTitle = String.Format(Backend.EngineFolder.Engine.Instance.Model.PayWithPointsCard.SumEnterText, costString);
            // The card object itself is handed to the input screen together with the computed flag
            // and the title.
            Frontend.ShowSumInputScreen(isLiveValueMultiplier, inputSumFormTitle, payWithPointsCard);
        }

        public void OnClickedTryAgainButtonOnFailedUpScreen()
        {
            Backend.EngineFolder.Engine.Instance.Analytics.BUTTON_PRESSED(
                ApplicationScreenType.Default, I18N.GetKeyByValue(I18N.TRY_AGAIN),
                new Backend.Blackbox.AnalyticsOption(Backend.Blackbox.AnalyticsOption.ButtonText, I18N.TRY_AGAIN));

            // The whole engine restarts, rather than retrying only the step that failed.
            Backend.EngineFolder.Engine.Instance.Restart();
        }

        public void OnClickedClearCacheOnDebugScreen()
        {
            Backend.EngineFolder.Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.DebugScreen, "CLEAR_CACHE");
            // Debug cache clearing is delegated to the fail-events handler, the same call used
            // after changing persistence fields below.
            Backend.EngineFolder.FailEventsHandler.ClearCacheFromDebug();
        }

        public void OnClickedSendLogsOnDebugScreen()
        {
            Backend.EngineFolder.Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.DebugScreen, "SEND_LOGS");
            // The log upload is queued to run immediately instead of waiting its turn in the task
            // queue.
            Backend.EngineFolder.Engine.ScheduleTaskImmediately(new Backend.TasksFolder.SendLogsTask(true, false));
        }

        public void OnClickedDoSyncOnDebugScreen()
        {
            Backend.EngineFolder.Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.DebugScreen, "DO_SYNC");
            // The sync task runs with a null second argument, so no completion callback is passed
            // from here.
            Backend.EngineFolder.Engine.ScheduleTaskImmediately(new Backend.TasksFolder.SyncTask(false, null));
        }

        public void OnClickedChangePersistenceFieldsOnDebugScreen(string server, int partnerId)
        {
            Backend.EngineFolder.Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.DebugScreen, "CHANGE_PERSISTENCE_FIELDS");
            // The stored device id is deleted before the new partner and server are set. The cache
            // is then cleared, so nothing cached under the old settings remains.
            CacheFolder.ModelCache.DeleteDeviceIdKeychain();
            Backend.EngineFolder.Engine.Instance.PersistenceFields.PartnerId = partnerId;
            Backend.EngineFolder.Engine.Instance.PersistenceFields.ServerUrl = server;
            Backend.EngineFolder.FailEventsHandler.ClearCacheFromDebug();
        }

        public void OnClickedBackButtonOnMapScreen()
        {
            Backend.EngineFolder.Engine.Instance.Analytics.BUTTON_PRESSED(
                ApplicationScreenType.PosOnMapCardScreen, I18N.GetKeyByValue(I18N.BACK),
                new Backend.Blackbox.AnalyticsOption(Backend.Blackbox.AnalyticsOption.ButtonText, I18N.BACK));

            // Back always goes to the main screen, whatever screen opened the map.
            Frontend.ShowMainScreen();
        }

        public void OnClickedOkButtonOnPromoCodeEnteringMessagebox(string enteredPromoCode)
        {
            // An invalid code stops here with a message, and nothing is stored in the model.
            if (!Backend.EngineFolder.Engine.IsCorrectPromoCode(enteredPromoCode))
            {
                LpLogger.LOG_W("Wrong promocode was entered: " + enteredPromoCode);
                Backend.Utils.Messages.ApplicationMessage.CreateWrongPromoCodeMessage();
                return;
            }

            // Convert.ToInt32 throws on text that is not an Int32 number, so this line depends on
            // the check above rejecting such input.
            Backend.EngineFolder.Engine.Instance.Model.EnteredPromoCode = Convert.ToInt32(enteredPromoCode); // Save valid promocode
            Frontend.ShowLoadingIndicator(I18N.WAIT_CHECKING_CODE);

            // By default the check result just hides the loader and returns to the main screen.
            Action action = () =>
            {
                Frontend.HideLoadingIndicator();
                Frontend.ShowMainScreen();
            };

            // Если процесс инициализации еще не закончен, ждем пока он закончится и отправляем на
            if (this.CurrentScreenType == ApplicationScreenType.LoadingScreen 
                || this.CurrentScreenType == ApplicationScreenType.SmsAuthorizationScreen 
                || this.CurrentScreenType == ApplicationScreenType.ExternalRegistrationStartScreen 
                || this.CurrentScreenType == ApplicationScreenType.ExternalRegistrationFormScreen)
            {
                // During loading, SMS authorization or external registration, the user must
                // continue the startup flow instead. That means the slideshow on a first launch
                // with the feature on, or otherwise the normal navigation out of the loading
                // screen.
                action = () =>
                {
                    Frontend.HideLoadingIndicator();

                    if (Backend.EngineFolder.Engine.Instance.Model.IsFeatureActive("welcome-screen-slideshow")
                        && Backend.EngineFolder.Engine.IsFirstLaunchInHistory())
                    {
                        Frontend.ShowSlideshowScreen();
                    }
                    else
                    {
                        Backend.EngineFolder.EngineUtils.NavigateFromLoadingScreen();
                    }
                };
            }

            // The same action is passed for all three callbacks, so the screen flow after the
            // check does not depend on how the check turned out.
            Backend.EngineFolder.Engine.ScheduleTaskImmediately(new Backend.TasksFolder.CheckPromoCodeTask(false, action, action, action));
        }

        // Обработка нажатия ButtonAskPromoCodeOk
        public void OnClickedEnterPromoCodeButtonOnAskPromoCodeMessage()
        {
            // Opens the entry box using the model's prompt text, with Done and no-promo-code
            // buttons.
            Backend.Utils.Messages.ApplicationMessage.CreateEnterPromoCodeMessage(Backend.EngineFolder.Engine.Instance.Model.TextToEnterPromoCode, I18N.DONE, I18N.DO_NOT_HAVE_PROMOCODE);
        }

        // Обработка кнопок на форме messagebox
        public void OnClickedTryAgainButtonOnWrongPromoCodeMessagebox()
        {
            // Retrying after a wrong code simply reopens the same entry box.
            OnClickedEnterPromoCodeButtonOnAskPromoCodeMessage();
        }

        // Обработка кнопки на оставшихся сообщениях
        public void OnClickedCancelButtonOnAnyPromoCodeEnteringMessagebox()
        {
            // The flag is set both on the engine and in the model, and the model is saved, so the
            // question stays suppressed after a restart.
            Backend.EngineFolder.Engine.DoNotAskUserAboutPromoCodeAnymore = true;
            Backend.EngineFolder.Engine.Instance.Model.DoNotAskUserAboutPromoCodeAnymore = true;
            Backend.EngineFolder.Engine.ScheduleSaveModelImmediately();

            // After the user declines, startup goes on just as in the promo-code check during
            // loading: the slideshow on a first launch with the feature on, otherwise navigation
            // out of loading.
            if (Backend.EngineFolder.Engine.Instance.Model.IsFeatureActive("welcome-screen-slideshow")
                && Backend.EngineFolder.Engine.IsFirstLaunchInHistory())
            {
                Frontend.ShowSlideshowScreen();
            }
            else
            {
                Backend.EngineFolder.EngineUtils.NavigateFromLoadingScreen();
            }
        }

        // Обработка кнопки изменить данные на экране информации
        public void OnClickedChangePersonalInfoOnInfoScreen()
        {
            // The button handler refuses to act when the feature is off, even if the button was
            // shown.
            if (!IsFeatureActive("show-pis-on-info-screen"))
            {
                LpLogger.LOG_W("Edit profile button is showing without feature");
                return;
            }

            Backend.EngineFolder.Engine.Instance.Analytics.BUTTON_PRESSED(
                ApplicationScreenType.InfoScreen, I18N.GetKeyByValue(I18N.EDIT_PROFILE),
                new Backend.Blackbox.AnalyticsOption(Backend.Blackbox.AnalyticsOption.ButtonText, I18N.EDIT_PROFILE));

            // The personal info screen opens in edit mode with the default question display
            // setting.
            Frontend.ShowPersonalInfoScreen(true, Backend.ModelFolder.Questions.WhenShow.Default);
        }

        // Метод перетаскивает бонусы со старого устройства на новый кейчейн
        public void OnClickedRecoverAccountOnInfoScreen()
        {
            // Same feature guard as the edit-profile button, here for moving points from an old
            // device.
            if (!IsFeatureActive("restore-points-screen"))
            {
                LpLogger.LOG_W("Recover account button is showing without feature");
                return;
            }

            Backend.EngineFolder.Engine.Instance.Analytics.BUTTON_PRESSED(
                ApplicationScreenType.InfoScreen, I18N.GetKeyByValue(I18N.MOVE_POINTS_FROM_OLD_PHONE_BUTTON),
                new Backend.Blackbox.AnalyticsOption(Backend.Blackbox.AnalyticsOption.ButtonText, I18N.MOVE_POINTS_FROM_OLD_PHONE_BUTTON));

            // Both an unknown network state and no connection block recovery, since it needs the
            // server.
            if (Backend.EngineFolder.Engine.NetworkState == Backend.EngineFolder.Network.NetworkState.NotUpdated
                || Backend.EngineFolder.Engine.NetworkState == Backend.EngineFolder.Network.NetworkState.NoInternetConnection)
            {
                Backend.Utils.Messages.ApplicationMessage.CreateOkMessage(Backend.Utils.Messages.MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }

            // Если есть email - переходим на страницу сбора email, если нет - на экран техподдержки
            Backend.ModelFolder.Questions.Question emailQuestion = null;
            // The message text is set only together with an email question, so the techsupport
            // branch never uses it.
            string messageToUser = "";

            if (emailQuestion == null)
            {
                // The first EditEmail question in PersonalInfoQuestions is taken. If there is
                // none, the user is sent to techsupport.
                foreach (var question in PersonalInfoQuestions.Where(question => question.Type == Backend.ModelFolder.Questions.QuestionType.EditEmail))
                {
                    emailQuestion = question;
                    messageToUser = I18N.MOVE_POINTS_BY_EMAIL;
                    break;
                }
            }

            if (emailQuestion != null)
                Frontend.ShowRestoreAccountScreen(emailQuestion, messageToUser);
            else
                Frontend.ShowRestoreAccountTechsupportScreen(I18N.MOVE_POINTS_BY_TECHSUPPORT2);
        }

        // Нажата кнопка язык в начальном окне выбора языка
        public void OnSelectedOnSelectLanguageMessage(int languageId)
        {
            // During initial loading, choosing a language starts the first-launch pipeline instead
            // of reloading the current screen.
            if (Backend.EngineFolder.Engine.IsInitialLoading())
            {
                Backend.EngineFolder.Engine.Instance.Model.SelectedLanguageId = languageId;
                Backend.EngineFolder.Engine.Instance.PersistenceFields.SelectedLanguageId = languageId;
                // The language is stored in both the model and the persistence fields, and those
                // fields are saved before any task is queued.
                CacheFolder.PersistenceCache.SavePersistenceFields();
                
                Backend.EngineFolder.Engine.ScheduleTask(new Backend.TasksFolder.ChangeLanguageTask(true));
                // The I18N download is queued with a progress value of 40, after the language
                // change task.
                Backend.EngineFolder.Engine.ScheduleTaskWithProgressbarValue(new Backend.TasksFolder.GetI18NTask(true), 40);

                // Next comes either the city list download, when the model wants a city, or the
                // remaining first-launch tasks.
                if (Backend.EngineFolder.Engine.Instance.Model.ShouldAskCity())
                    Backend.EngineFolder.Engine.ScheduleDownloadAvailableCitiesTaskFirstLaunch();
                else
                    Backend.EngineFolder.Engine.ScheduleFirstLaunchNecessaryTasks();

                return;
            }

            // Picking the language already selected does nothing, so there is no reload.
            if (Backend.EngineFolder.Engine.Instance.Model.SelectedLanguageId == languageId)
                return;

            // Перезагружаем страницу только при изменении языка
            Backend.EngineFolder.Engine.Instance.Model.SelectedLanguageId = languageId;
            Backend.EngineFolder.Engine.Instance.PersistenceFields.SelectedLanguageId = languageId;
            CacheFolder.PersistenceCache.SavePersistenceFields();

            // The loader is shown before the change task is queued to run immediately, which
            // covers the wait while the language reloads.
            Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
            Backend.EngineFolder.Engine.ScheduleTaskImmediately(new Backend.TasksFolder.ChangeLanguageTask(false));
        }

        // Нажата кнопка город в окне выбора города
        public void OnSelectedOnSelectCityMessage(int cityId)
        {
            // On first launch, choosing a city stores it, queues the city change, and then
            // continues the first-launch tasks.
            if (Backend.EngineFolder.Engine.IsInitialLoading())
            {
                Backend.EngineFolder.Engine.Instance.Model.SelectedCityId = cityId;
                Backend.EngineFolder.Engine.Instance.PersistenceFields.SelectedCityId = cityId;
                CacheFolder.PersistenceCache.SavePersistenceFields();

                Backend.EngineFolder.Engine.ScheduleTask(new Backend.TasksFolder.ChangeCityTask(true));
                Backend.EngineFolder.Engine.ScheduleFirstLaunchNecessaryTasks();

                return;
            }

            // Choosing the current city again is ignored, so there is no reload.
            if (Backend.EngineFolder.Engine.Instance.Model.SelectedCityId == cityId)
                return;

            // Перезагружаем страницу только при изменении города
            Backend.EngineFolder.Engine.Instance.Model.SelectedCityId = cityId;
            Backend.EngineFolder.Engine.Instance.PersistenceFields.SelectedCityId = cityId;
            CacheFolder.PersistenceCache.SavePersistenceFields();

            Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
            // Outside initial loading, the city change runs immediately behind a loading
            // indicator.
            Backend.EngineFolder.Engine.ScheduleTaskImmediately(new Backend.TasksFolder.ChangeCityTask(false));
        }

        // Нажатие на категорию товаров на странице доставки (справа)
        public void OnClickedCategoryOnDeliveryMenuScreen(int categoryId)
        {
            // Preview images for the category are scheduled before the screen opens. LastObjectId
            // records which category was opened.
            var category = GetMenuCategory(categoryId);
            Backend.EngineFolder.Engine.ScheduleLoadMenuCardsPreviewImages(category);
            LastObjectId = categoryId;
            Frontend.ShowDeliveryCategoryScreen(category);
        }

        // Нажатие на товар на странице категории (справа)
        public void OnClickedMenuItemOnDeliveryCategoryScreen(int menuItemId)
        {
            // An unknown id gives the function-unavailable message rather than an empty screen.
            var card = GetMenuItem(menuItemId);

            if (card == null)
            {
                Backend.Utils.Messages.ApplicationMessage.CreateOkMessage(Backend.Utils.Messages.MessageLogicType.SorryFunctionUnvailable, I18N.SORRY_FUNCTION_UNVAILABLE);
                return;
            }

            // Only plain menu items open the delivery item screen. Any other card type goes
            // through the main-screen card handler with the same id.
            if (card.MenuCardType == Backend.ModelFolder.MenuCardType.MenuItem)
            {
                Backend.EngineFolder.Engine.Instance.Analytics.CARD_OPENED(card); // Сообщаем аналитике
                LastObjectId = menuItemId;
                Frontend.ShowDeliveryItemScreen(card);
                
                // The big image is requested at high priority after the item screen is shown.
                Backend.EngineFolder.Engine.ScheduleHighPriorityLoadLpImage(card.BigImage);

                return;
            }

            OnClickedCardOnMainScreen(menuItemId);
        }

        // Добавление/удаление товара в корзину
        public void ApplyItemCountToCart(int menuItemId, int count)
        {
            Backend.EngineFolder.Engine.Instance.Analytics.BUTTON_PRESSED(
                ApplicationScreenType.DeliveryCartScreen, I18N.GetKeyByValue(I18N.ADD_TO_CART),
                new Backend.Blackbox.AnalyticsOption(Backend.Blackbox.AnalyticsOption.ButtonText, I18N.ADD_TO_CART));

            // Negative counts are ignored. A count of zero resets the add-to-cart control but
            // still goes on to store 0.
            if (count < 0)
                return;

            if (count == 0)
            { // Сбрасываем кнопки на странице товара
                Frontend.ShowDeliveryAddToCartControl();
            }

            var menuItem = GetMenuItem(menuItemId);

            // Кидаем событие "позиция добавлена"
            if (count > menuItem.OrderCount)
            {
                // The added event fires only when the count goes up. For example, going from 2 to
                // 3 sends it, while going from 3 to 1 does not.
                Backend.EngineFolder.Engine.Instance.Analytics.CUSTOM_EVENT("POSITION_WAS_ADDED",
                    new Backend.Blackbox.AnalyticsOption("", ""),                                                      // Чтобы было два аргумента передаю пустой
                    new Backend.Blackbox.AnalyticsOption("id", menuItem.Id));
            }

            // The menu item's OrderCount is updated first. The matching card in its category is
            // then given the same value.
            menuItem.OrderCount = count;

            // Меняем счетчик в списке на категории
            var itemInCategory = GetMenuCategory(menuItem.SectionId).Cards.FirstOrDefault(item => item.Id == menuItemId) as Backend.ModelFolder.MenuCard;
            // The category card is looked up by id and cast to MenuCard. If it is missing or of
            // another type, only the menu item's count changes.
            if (itemInCategory != null)
                itemInCategory.OrderCount = count;

            // Обновляем пункт в корзине и его цену
            ShowDeliveryCartIfNeeded();
        }

        // Нажатие на иконку корзины
        public void OnClickedGoToCartScreen()
        {
            Backend.EngineFolder.Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.DeliveryOrMenuScreen, I18N.GetKeyByValue(I18N.CART_HEADER), new Backend.Blackbox.AnalyticsOption(Backend.Blackbox.AnalyticsOption.ButtonText, I18N.CART_HEADER));
            Frontend.ShowDeliveryCartScreen();
        }

        // Удаление товара из корзины
        public void OnClickedRemoveItemFromCart(int menuItemId)
        {
            // The removal is recorded as a cart screen press, with NEXT as the button text.
            Backend.EngineFolder.Engine.Instance.Analytics.BUTTON_PRESSED(
                ApplicationScreenType.DeliveryCartScreen, I18N.GetKeyByValue(""),
                new Backend.Blackbox.AnalyticsOption(Backend.Blackbox.AnalyticsOption.ButtonText, I18N.NEXT));

            var menuItem = GetMenuItem(menuItemId);
            // Removal sets the count to zero on the item and on its category card, the same two
            // places that ApplyItemCountToCart updates.
            menuItem.OrderCount = 0;

            // Меняем счетчик в списке на категории
            var itemInCategory = GetMenuCategory(menuItem.SectionId).Cards.FirstOrDefault(item => item.Id == menuItemId) as Backend.ModelFolder.MenuCard;
            if (itemInCategory != null)
                itemInCategory.OrderCount = 0;

            // Only the cart list is refreshed here, unlike ApplyItemCountToCart, which goes
            // through ShowDeliveryCartIfNeeded.
            Frontend.UpdateCartListOnDeliveryCartScreen();
        }

        // Нажата кнопка оформить заказ на Deliver Cart странице
        public void OnClickedOrderButtonOnDeliveryCartScreen()
        {
            Backend.EngineFolder.Engine.Instance.Analytics.BUTTON_PRESSED(
                ApplicationScreenType.DeliveryCartScreen, I18N.GetKeyByValue(I18N.CHECKOUT),
                new Backend.Blackbox.AnalyticsOption(Backend.Blackbox.AnalyticsOption.ButtonText, I18N.CHECKOUT));

            // Показываем ошибку если нет интернета
            if (Backend.EngineFolder.Engine.NetworkState == Backend.EngineFolder.Network.NetworkState.NoInternetConnection)
            {
                // No connection gives the internet-required message.
                Backend.Utils.Messages.ApplicationMessage.CreateOkMessage(Backend.Utils.Messages.MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }

            // A network state that has not been checked yet gives the general function-unavailable
            // message instead.
            if (Backend.EngineFolder.Engine.NetworkState == Backend.EngineFolder.Network.NetworkState.NotUpdated)
            {
                Backend.Utils.Messages.ApplicationMessage.CreateOkMessage(Backend.Utils.Messages.MessageLogicType.SorryFunctionUnvailable, I18N.SORRY_FUNCTION_UNVAILABLE);
                return;
            }

            // Проверяем по локальному времени - работает ли ресторан
            var localDateTime = Backend.EngineFolder.LpDateTime.PartnerNow;
            // The day of the week and the time of day come from the partner's local time, not the
            // device's, and working hours are checked against them.
            var dayOfWeek = localDateTime.Date.DayOfWeek;
            var timeOfDay = localDateTime.TimeOfDay;

            if (!Backend.ModelFolder.DeliveryDay.IsDeliveryAvaliable(dayOfWeek, timeOfDay))
            {
                // Outside working hours, ordering can still go ahead after the OK button only if
                // the menu allows it. StartDeliveryOrder is passed as that button's action.
                if (Backend.EngineFolder.Engine.Instance.Model.Menu.OrderingOutsideWorkingHoursEnabled)
                {
                    Backend.Utils.Messages.ApplicationMessage.CreateOkMessage(Backend.Utils.Messages.MessageLogicType.DeliveryUnavailableWorkingHours, I18N.DELIVERY_UNVAILABLE_WORKING_HOURS, StartDeliveryOrder);
                }
                else
                {
                    // Without that permission, the message is shown with no follow-up action, and
                    // the order does not start.
                    Backend.Utils.Messages.ApplicationMessage.CreateOkMessage(Backend.Utils.Messages.MessageLogicType.DeliveryUnavailableWorkingHours, I18N.DELIVERY_UNVAILABLE_WORKING_HOURS);
                }
                return;
            }

            // Within working hours, the order starts straight away with no message.
            StartDeliveryOrder();
        }
    }
}
