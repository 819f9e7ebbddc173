namespace BackendLibrary.Backend.Utils.Messages
{
  /// <summary>
  /// Тип логики сообщения - самый первый уровень дифференциации
  /// сообщений
  /// </summary>
  /// 
  /// <remarks>
  /// Дата создания: 18.11.2012<br />
  /// Дата последнего обновления: 22.01.2014
  /// </remarks>
  public enum MessageLogicType
  {
    /// <summary>
    /// Дебаг-сообщения
    /// </summary>
    Debug,

    /// <summary>
    /// Спросить о нативном приложении android
    /// </summary>
    AskAboutNativeAppAndroid,

    /// <summary>
    /// Спросить промокод
    /// </summary>
    AskAboutPromoCode,

    /// <summary>
    /// Пожалуйста, введите промокод
    /// </summary>
    PleaseEnterPromoCode,

    /// <summary>
    /// Неправильный промокод
    /// </summary>
    WrongPromoCode,

    /// <summary>
    /// Место на устройстве заканчивается
    /// </summary>
    DeviceLowSpace,

    /// <summary>
    /// Детект кафе-интернета на первом запуске
    /// </summary>
    CafeInternetDetectFirstLaunch,

    /// <summary>
    /// Детект кафе-интернета не на первом запуске
    /// </summary>
    CafeInternetDetectCommonLaunch,

    /// <summary>
    /// Только текстовые сообщения, и ничего больше
    /// </summary>
    ServerTextOnly,

    /// <summary>
    /// Текстовые сообщения с начислением бонусов
    /// </summary>
    ServerTextWithPoints,

    /// <summary>
    /// Текстовые сообщения с побонусным следованием
    /// </summary>
    ServerTextWithCard,

    /// <summary>
    /// Текстовое сообщение с переходом на url
    /// </summary>
    ServerOpenUrl,

    /// <summary>
    /// Текстовое сообщение со звонком об ошибке
    /// </summary>
    ServerMakeCall,

    /// <summary>
    /// Вы получили пожалуйста, приятного пользования
    /// </summary>
    ServerPointsOnly,

    /// <summary>
    /// Форсируем обновления
    /// </summary>
    ForceUpdate,

    /// <summary>
    /// Вежливое обновление - его можно изнечально отключить несколькими методами,
    /// или отменить перед показом
    /// </summary>
    PoliteUpdate,

    /// <summary>
    /// проверьте корректность данных, настроек подключения
    /// </summary>
    CheckConnectionSettings,

    /// <summary>
    /// Вам следует проверить настройки автозагрузчика
    /// </summary>
    CheckAsusAutostartManagerSettings,

    /// <summary>
    /// Сообщение с суммой перевода
    /// </summary>
    SmsDonation,

    /// <summary>
    /// Сообщение с неправильной суммой перевода
    /// </summary>
    SmsDonationWrongPrice,

    /// <summary>
    /// Сервис недоступен, синхронизируем при каждом запуске приложения
    /// </summary>
    ServiceUnavaliableCommonLaunch,

    /// <summary>
    /// Неизавестная ошибка при первом запуске - не отправляем отчёт на сервер - 
    /// вообще ничего за нас не делаем, просто выводим сообщение
    /// </summary>
    ServiceUnavaliableFirstLaunch,

    /// <summary>
    /// Приложение не работает корректно, просьба перезапустить его вручную
    /// </summary>
    PleaseRestartApplication,

    /// <summary>
    /// неверный код - прошли по всему набору неудачно - сообщение, что 
    /// на кассе подскажут: 100_all_codes_failed_up
    /// </summary>
    AllValidationCodesFailedUp,

    /// <summary>
    /// начали валидировать код картой - покажем её анимированную в конце процесса
    /// валидации - 100_redeemed
    /// </summary>
    RedeemPresent,

    /// <summary>
    /// начали валидировать удалённый код картой - 100_redeemed_remote
    /// </summary>
    RedeemRemotePresent,

    /// <summary>
    /// удалённый код успешно провалидирован - показали
    /// карту - 100_redeemed_remote(после 100_redeemed), 100_redeemed
    /// </summary>
    RedeemPresentSuccess,

    /// <summary>
    /// закрытие экрана валидации кода с выбором "да"
    /// - все верно считывается, просто здесь ничего не должно быть,
    /// да и понятно - если что, просим касира сразу прибавить подарок
    /// к тому билету, по которому пользователь рассчитался баллами,
    /// в обратном случае - сразу удаляем - здесь мы ничего не делаем для этого
    /// - 100_exit_present_validation_screen
    /// </summary>
    LeavePresentValidationScreen,

    /// <summary>
    /// язык
    /// </summary>
    SelectLanguage,

    /// <summary>
    /// город
    /// </summary>
    SelectCity,

    /// <summary>
    /// выбор варианта доставки - самовывоз, доставка и т.д.
    /// </summary>
    SelectDeliveryType,

    /// <summary>
    /// 100_proceed_pay_with_points
    /// </summary>
    ProceedPayWithPoints,

    /// <summary>
    /// 100_ask_to_rate_application_on_market
    /// </summary>
    AskToRateApplicationOnMarket,

    /// <summary>
    /// 100_leave_feedback_after_bonus_card_validation
    /// </summary>
    LeaveFeedbackAfterBonusCardValidation,

    /// <summary>
    /// 100_no_internet_connection_1
    /// </summary>
    NoInternetCommonLaunch,

    /// <summary>
    /// 100_no_internet_connection_2
    /// </summary>
    NoInternetFirstLaunch,

    /// <summary>
    /// 100_sorry_function_unavailable_android
    /// </summary>
    SorryFunctionUnvailable,

    /// <summary>
    /// 100_delivery_result_or_info
    /// </summary>
    DeliveryCheckoutResult,

    /// <summary>
    /// 100_delivery_order_confirm_without_check
    /// </summary>
    DeliveryCheckoutNotCompleted,

    /// <summary>
    /// 100_check_promo_code_retry
    /// </summary>
    CheckPromoCodeRetry,

    /// <summary>
    /// 100_check_promo_code_rejected
    /// </summary>
    CheckPromoCodeRejected,

    /// <summary>
    /// 100_invite_friend_wall_post_success
    /// </summary>
    InviteFriendWallPostSuccess,

    /// <summary>
    /// 100_invite_friend_wall_post_fail
    /// </summary>
    InviteFriendWallPostFail,

    /// <summary>
    /// 100_invite_friend_message_too_long
    /// </summary>
    InviteFriendMessageTooLong,

    /// <summary>
    /// 100_accept_eula_to_continue
    /// </summary>
    AcceptEulaToContinue,

    /// <summary>
    /// personal_screen_some_answers_wrong_or_absent
    /// </summary>
    EnterCorrectAnswersForQuestions,

    /// <summary>
    /// 100_not_enough_points_for_present
    /// </summary>
    NotEnoughPointsForPresent,

    /// <summary>
    /// 100_net_points_for_present
    /// </summary>
    CantUseStartPresentReason,

    /// <summary>
    /// 100_cant_send_event__send_data_service
    /// </summary>
    InternetRequiredToContinue,

    /// <summary>
    /// 100_thanks_for_joining_facebook_group
    /// </summary>
    JoinFacebookGroupSuccess,

    /// <summary>
    /// 100_thanks_for_joining_vkontakte_group
    /// </summary>
    JoinVkontakteGroupSuccess,

    /// <summary>
    /// 100_thanks_for_joining_tripadvisor
    /// </summary>
    JoinTripadvisorSuccess,

    /// <summary>
    /// 100_pending_remote_validation
    /// </summary>
    BonusCardRemoteValidation,

    /// <summary>
    /// 100_no_any_points_to_pay
    /// </summary>
    NoAnyPointsToPay,

    /// <summary>
    /// 100_not_enough_points_to_pay
    /// </summary>
    NotEnoughPointsToPay,

    /// <summary>
    /// 100_wrong_price
    /// </summary>
    ValidationWrongPriceEntered,

    /// <summary>
    /// 100_call_techsupport
    /// </summary>
    CallToTechsupport,

    /// <summary>
    /// 100_program_error_restart
    /// </summary>
    FirstLaunchFailedUp,

    /// <summary>
    /// 100_teaspoon_redeem_present
    /// </summary>
    TeaspoonRedeemPresent,

    /// <summary>
    /// 100_teaspoon_your_presents
    /// </summary>
    TeaspoonYourPresents,

    /// <summary>
    /// 100_delivery_order_confirm
    /// </summary>
    ConfirmDeliveryOrder,

    /// <summary>
    /// 100_delivery_captions - не можем сделать заказ
    /// </summary>
    DeliveryIsNotAvailable,

    /// <summary>
    /// 100_delivery_captions - не получилось добавить блюда в корзину - минимальная
    /// сумма для заказа - 100 рублей
    /// </summary>
    DeliveryUnavailableMinimalOrder,

    /// <summary>
    /// 100_delivery_captions - не получилось добавить блюда в корзину - сейчас
    /// не принимауем заказы - до 20: 30
    /// </summary>
    DeliveryUnavailableWorkingHours,

    /// <summary>
    /// 100_delivery_captions - не получилось добавить блюда в корзину - доставка
    /// не возможна на ваш адрес
    /// </summary>
    DeliveryUnvailableZipCode,

    /// <summary>
    /// 100_restore_account_approved
    /// </summary>
    RestoreAccountAccepted,

    /// <summary>
    /// 100_ios5_unavailable
    /// </summary>
    UnvailableFunctionIOS5,

    /// <summary>
    /// 100_redeemed_remote_one_more
    /// </summary>
    TeaspoonRedeemPresentOneMore,

    /// <summary>
    /// 100_form_request_submitted или 100_form_request_submitted_cbk
    /// </summary>
    SubmitFormResult,

    /// <summary>
    /// 100_phone_confirmation_techsupport
    /// </summary>
    PhoneConfirmationTechsupport,

    /// <summary>
    /// 100_onlinesupport_error
    /// </summary>
    OnlineTechsupportError,

    /// <summary>
    /// 100_phone_confirmation_phone_exists
    /// </summary>
    PhoneConfirmationPhoneExists,

    /// <summary>
    /// 100_wrong_sms_code - неправильный код
    /// </summary>
    WrongPhoneConfirmationSmsCode,

    /// <summary>
    /// При первой установке предложить восстановить аккаунт
    /// </summary>
    AskRestorePointsAtFirstInstall,

    /// <summary>
    /// 100_like_facebook_failed_install_app
    /// </summary>
    LikeFacebookFailedInstallApp,

    /// <summary>
    /// Bank card and payment messages. They have no server key comments, unlike the members above.
    /// </summary>
    DeleteBankCard,

    /// <summary>
    /// Shown when a payment needs 3-D Secure confirmation.
    /// </summary>
    Need3DS,

    ForgetBankCardFailed,

    PaymentProcessStatusCodeError,

    PaymentProcessNetworkError,

    PaymentIntentStatusSucceeded,

    PaymentIntentStatusError,

    CVVHint,

    OneCardForPayment,

    /// <summary>
    /// The older city selection message, kept as a separate type from SelectCity.
    /// </summary>
    OldSelectCity,

    PersonalQuestionCombobox,

    ExternalRegistrationPhoneNotFound,

    ExternalRegistrationTechsupport,

    ExternalRegistrationInfo,

    /// <summary>
    /// Shown when the SMS code entered for registration is wrong, unlike
    /// WrongPhoneConfirmationSmsCode, which is for phone confirmation.
    /// </summary>
    WrongSmsCode,

    RegistrationReject,

    SelectPaymentType,

    /// <summary>
    /// A message with HTML content, matching MessageVisualType.HtmlMessage.
    /// </summary>
    HtmlMessage,

    /// <summary>
    /// обычное сообщение
    /// </summary>
    Default,

    /// <summary>
    /// Members added after Default get higher numbers, so adding more should keep the numbers of
    /// existing members unchanged.
    /// </summary>
    DOFail,

    /// <summary>
    /// Asks the user to allow location access for geofence notifications.
    /// </summary>
    AllowGeofencePermission
  }
}
