namespace Frontend.Helpers
{
  /// <summary>
  /// класс-хранилище констант
  /// </summary>
  public static class Consts
  {
    // флаги старта приложения
    public const string FlagStartApplication = "FLAG_START_APPLICATION";
    /// <summary>
    /// Intent extra key. Each flag key must differ from the other keys in the same Intent, or one
    /// value overwrites another.
    /// </summary>
    public const string FlagRestartApplication = "FLAG_RESTART_APPLICATION";
    public const string FlagExitApplication = "FLAG_EXIT_APPLICATION";
    public const string ExitAppOnClosingActivity = "EXIT_APP_ON_CLOSING_ACTIVITY";
    public const string FlagWillShowLaterButtonOnPersonalInfo = "FLAG_WILL_SHOW_LATER_BUTTON_ON_PERSONAL_INFO";

    /// <summary>
    /// Keys for the extras that SumInputActivity reads.
    /// </summary>
    public const string SumInputActivityDot = "SUM_INPUT_ACTIVITY_DOT";
    public const string SumInputActivityText = "SUM_INPUT_ACTIVITY_TEXT";
    /// <summary>
    /// Same string as CardId, so the two names read and write one extra in a Bundle.
    /// </summary>
    public const string SumInputActivityCardId = "CARD_ID";

    // флаг текущего состояния SumInputActivity ("активити-невидимка" для показа SumInputFragment)
    public const string NeedToShowSumInput = "NEED_TO_SHOW_SUM_INPUT";    
    /// <summary>
    /// Keys for the entered amount and its description passed back from the sum input screen.
    /// </summary>
    public const string SumInputAmount = "SUM_INPUT_AMOUNT";
    public const string Amount = "AMOUNT";
    public const string Description = "DESCRIPTION";

    /// <summary>
    /// Boolean extras: whether the amount may be edited, and whether the operation finished
    /// successfully.
    /// </summary>
    public const string IsSumEditable = "IS_SUM_EDITABLE";
    public const string IsSucceeded = "IS_SUCCEEDED";

    /// <summary>
    /// Extras for the account restore screen. The question id, its text and the kind of screen
    /// travel together.
    /// </summary>
    public const string RestoreAccountActivityQuestionId = "RESTORE_ACCOUNT_ACTIVITY_QUESTION_ID";
    public const string RestoreAccountActivityText = "RESTORE_ACCOUNT_ACTIVITY_TEXT";
    /// <summary>
    /// The name says Type but the string says IS_TECHSUPPORT. Callers use the constant, so either
    /// spelling works as long as the string stays the same.
    /// </summary>
    public const string RestoreAccountActivityType = "RESTORE_ACCOUNT_ACTIVITY_IS_TECHSUPPORT";
    public const string RestoreAccountActivityNotRememberButtonOption = "RESTORE_ACCOUNT_ACTIVITY_NOT_REMEMBER_BUTTON_OPTION";


    /// <summary>
    /// Text shown on the phone entry step of phone confirmation.
    /// </summary>
    public const string PhoneConfirmationEnterPhoneActivityText = "PHONE_CONFIRMATION_ENTER_PHONE_ACTIVITY_TEXT";

    /// <summary>
    /// типы обновлений
    /// </summary>    
    public const string UpdateType = "UPDATE_TYPE";

    /// <summary>
    /// id карты лояльности
    /// </summary>    
    public const string CardId = "CARD_ID";

    /// <summary>
    /// id раздела
    /// </summary>    
    public const string SectionId = "SECTION_ID";

    /// <summary>
    /// тип купона
    /// </summary>    
    public const string CouponType = "COUPON_TYPE";

    /// <summary>
    /// флаг того, нужно ли показывать qr-код или нет
    /// </summary>    
    public const string NeedToShowQrcode = "NEED_TO_SHOW_QRCODE";

    /// <summary>
    /// цифровой код валидации   
    /// </summary>    
    public const string DigitalValidationCode = "DIGITAL_VALIDATION_CODE";

    /// <summary>
    /// текст, который показывается на экране валидации
    /// </summary>    
    public const string TextToShowOnValidationScreen = "TEXT_TO_SHOW_ON_VALIDATION_SCREEN";

    /// <summary>
    /// сумма, которую нужно ввести на экране валидации 
    /// </summary>    
    public const string ValidationSum = "VALIDATION_SUM";

    /// <summary>
    /// qr-код  
    /// </summary>    
    public const string QrCode = "QR_CODE";

    /// <summary>
    /// qr-код в строковом представлении
    /// </summary>    
    public const string QrCodeString = "QR_CODE_STRING";

    /// <summary>
    /// текст титла на экране валидации    
    /// </summary>    
    public const string ValidationScreenTitleText = "VALIDATION_SCREEN_TITLE_TEXT";

    /// <summary>
    /// текст валидации
    /// </summary>    
    public const string ValidationScreenMainText = "VALIDATION_SCREEN_MAIN_TEXT";

    /// <summary>
    /// текст, показываемый на экране валидации под текстом валидации
    /// (например, написано на кухне, или была между 10 и 12, etc)
    /// </summary>    
    public const string ValidationScreenSummText = "VALIDATION_SCREEN_SUMM_TEXT";

    /// <summary>
    /// тип валидации
    /// </summary>    
    public const string ValidationType = "VALIDATION_TYPE";

    /// <summary>
    /// тип карты лояльности multibrand (симпл, разделы)
    /// </summary>    
    public const string MultibrandType = "MULTIBRAND_TYPE";

    /// <summary>
    /// флаг, сигнализирующий, что к запросу следует присоединить текущее местоположение клиента
    /// </summary>    
    public const string WithLocation = "WITH_LOCATION";

    /// <summary>
    /// тип активити
    /// </summary>    
    public const string ScreenType = "SCREEN_TYPE";

    /// <summary>
    /// идентификатор картинки
    /// </summary>    
    public const string ImageId = "IMAGE_ID";

    /// <summary>
    /// идентификатор элемента меню
    /// </summary>    
    public const string ItemId = "ITEM_ID";

    /// <summary>
    /// email
    /// </summary>    
    public const string Email = "EMAIL";

    /// <summary>
    /// параметры (значения), приходящие с сервера подарочного сертификата
    /// </summary>    
    public const string GiftCertificateParams = "GIFT_CERTIFICATE_PARAMS";

    /// <summary>
    /// Carries a WhenShow value, so the personal info screen knows which launch stage asked for it.
    /// </summary>
    public const string PERSONAL_INFO_SCREEN_WHEN_SHOW = "PERSONAL_INFO_SCREEN_WHEN_SHOW";

    #region интеграция с картами (открытие карты/навигации)

    /// <summary>
    /// Outlet extras passed to map and navigation screens. Latitude and longitude must be sent as a
    /// pair.
    /// </summary>
    public const string OutletLatitude = "OUTLET_LATITUDE";

    public const string OutletLongitude = "OUTLET_LONGITUDE";

    public const string OutletName = "OUTLET_NAME";

    public const string OutletAdress = "OUTLET_ADRESS";

    public const string OutletPhones = "OUTLET_PHONES";

    /// <summary>
    /// A separate key from OutletPhones, so the phones shown can differ from the phones that are
    /// dialled.
    /// </summary>
    public const string OutletPhonesToShow = "OUTLET_PHONES_TO_SHOW";

    public const string OutletMetroStations = "OUTLET_METRO_STATIONS";

    public const string OutletOpeningHours = "OUTLET_OPENING_HOURS";

    #endregion
    #region идентификация бургер кинга

    /// <summary>
    /// Ids of the delivery category and menu item opened from the delivery screens.
    /// </summary>
    public const string DeliveryCategoryId = "DELIVERY_CATEGORY_ID";

    public const string DeliveryMenuItemId = "DELIVERY_MENU_ITEM_ID";

    /// <summary>
    /// картинка из лайтпоинтса
    /// </summary>    
    public const string LpImage = "LP_IMAGE";

    #endregion

    #region хинты

    /// <summary>
    /// тип хинта
    /// </summary>
    public const string HintType = "HINT_TYPE";

    /// <summary>
    /// флаг, отвечающий за то, какой хинт нужно показывать
    /// </summary>
    public const string HintViewBundle = "FIRST_VIEW_HINT_Y";
    

    #endregion

    /// <summary>
    /// сумма за которую показывается подарок
    /// </summary>
    public const string HintBonusAmount = "HINT_BONUS_AMOUNT";

    /// <summary>
    /// подарки для хинтов
    /// </summary>
    public const string HintPresentPrice = "HINT_PRESENT_PRICE";

    /// <summary>
    /// Extra texts and the id of the present shown in a hint, next to HintPresentPrice.
    /// </summary>
    public const string HintPresentText = "HINT_PRESENT_TEXT";

    public const string HintPresentText2 = "HINT_PRESENT_TEXT2";

    public const string HintPresentId = "HINT_PRESENT_ID";

    /// <summary>
    /// обновление прогреса отображения синхронизации
    /// </summary>    
    public const int UpdateProgressBar = 100;

    /// <summary>
    /// завести активити на отвечающую за открытия диалогового фрагмента
    /// </summary>    
    public const int ShowDialog = 101;

    /// <summary>
    /// обновление отображения табов
    /// </summary>    
    public const int UpdateScreen = 102;

    /// <summary>
    /// обновление изображения превью карты главного экрана 
    /// </summary>    
    public const int UpdatePreviewImage = 103;

    /// <summary>
    /// обновление изображения QR-кода
    /// </summary>    
    public const int UpdateCouponScreen = 104;

    /// <summary>
    /// задержанное завести диалогового фрагмента
    /// </summary>    
    public const int DelayedMessageDialogFragment = 105;

    /// <summary>
    /// задержанное завести комплексного диалогового фрагмента
    /// </summary>    
    public const int DelayedComplexDialogFragment = 106;

    /// <summary>
    /// обновление изображения превью для категории меню
    /// </summary>    
    public const int UpdateCategoryPreviewImage = 107;

    /// <summary>
    /// обновление изображения превью для элемента меню
    /// </summary>    
    public const int UpdateItemPreviewImage = 108;

    /// <summary>
    /// обновление изображения превью для подраздела
    /// </summary>    
    public const int UpdateSubsectionPreviewImage = 109;

    /// <summary>
    /// обновление изображения элемента в меню
    /// </summary>    
    public const int UpdateItemImage = 110;

    /// <summary>
    /// обновление экрана корзины
    /// </summary>    
    public const int UpdateDeliveryCartScreen = 111;

    /// <summary>
    /// запуск диалога с индикатором загрузки
    /// </summary>    
    public const int ShowProgressCircle = 112;

    /// <summary>
    /// удаление диалога с индикатором загрузки
    /// </summary>    
    public const int RemoveProgressCircle = 113;

    /// <summary>
    /// Handler message code for a Google Play Services error that the user can resolve. Like the
    /// codes around it, it must stay unique in the range 100–120.
    /// </summary>
    public const int GooglePlayUserRecoverableError = 114;

    /// <summary>
    /// показ активити после закрытия специального экрана валидации
    /// (или без анимации, или с анимацией _modal_out)
    /// </summary>    
    public const int DelayedOnSpecialValidationScreenClosed = 115;

    /// <summary>
    /// переключение экрана валидации в соответствии со временем ответа сервера
    /// </summary>    
    public const int SwitchValidationScreenType = 116;

    /// <summary>
    /// подсветить едит текст красным
    /// </summary>    
    public const int EditTextErrorHighlight = 117;

    /// <summary>
    /// обновление изображения превью категории доставки
    /// </summary>    
    public const int UpdateDOCategoryPreviewImage = 118;

    /// <summary>
    /// обновление изображения превью позиции доставки
    /// </summary>    
    public const int UpdateDOPositionPreviewImage = 119;

    /// <summary>
    /// Handler message code that refreshes the bank card list. It is the last code so far; new
    /// codes should continue after 120.
    /// </summary>
    public const int UpdateBankCardsList = 120;


    /// <summary>
    /// тип валидации - с цифровым кодом
    /// </summary>    
    public const int TypeDigitalCode = 1;

    /// <summary>
    /// тип валидации - с qr-кодом
    /// </summary>    
    public const int TypeQrCode = 2;

    /// <summary>
    /// id диалога
    /// </summary>    
    public const string DialogFragmentDialogId = "DIALOG_FRAGMENT_DIALOG_ID";

    /// <summary>
    /// строковый параметр диалога
    /// </summary>    
    public const string DialogFragmentDialogMessage = "DIALOG_FRAGMENT_DIALOG_MESSAGE";

    /// <summary>
    /// id строкового параметра диалога
    /// </summary>    
    public const string DialogFragmentDialogMessageId = "DIALOG_FRAGMENT_DIALOG_MESSAGE_ID";

    /// <summary>
    /// кнопка "положительный ответ" диалога
    /// </summary>    
    public const string DialogFragmentDialogPositiveButton = "DIALOG_FRAGMENT_DIALOG_POSITIVE_BUTTON";

    /// <summary>
    /// кнопка "нейтральный ответ" диалога
    /// </summary>    
    public const string DialogFragmentDialogNeutralButton = "DIALOG_FRAGMENT_DIALOG_NEUTRAL_BUTTON";

    /// <summary>
    /// кнопка "отрицательный ответ" диалога
    /// </summary>    
    public const string DialogFragmentDialogNegativeButton = "DIALOG_FRAGMENT_DIALOG_NEGATIVE_BUTTON";

    /// <summary>
    /// дополнительная информация
    /// </summary>    
    public const string DialogFragmentAdditionalInfo = "DIALOG_FRAGMENT_DIALOG_ADDITIONAL_INFO";

    /// <summary>
    /// текст в диалоге именно с прогресс баром
    /// </summary>    
    public const string ProgressDialogText = "PROGRESS_DIALOG_TEXT";

    /// <summary>
    /// текст для highlightin'а
    /// </summary>    
    public const string ErrorHighlightText = "ERROR_HIGHLIGHT_TEXT";

    /// <summary>
    /// тип highlightin'а
    /// </summary>    
    public const string ErrorHighlightType = "ERROR_HIGHLIGHT_TYPE";


    /// <summary>
    /// Dialog element keys. They mark which controls, such as rating, input, checkbox or points, a
    /// dialog fragment builds.
    /// </summary>
    public const string DialogFragmentRateElement = "DIALOG_FRAGMENT_RATE_ELEMENT";

    public const string DialogFragmentInputElement = "DIALOG_FRAGMENT_INPUT_ELEMENT";

    public const string DialogFragmentCheckBoxElement = "DIALOG_FRAGMENT_CHECKBOX_ELEMENT";

    public const string DialogFragmentPointsElement = "DIALOG_FRAGMENT_POINTS_ELEMENT";

    /// <summary>
    /// Id of the element a slideshow fragment opens on.
    /// </summary>
    public const string SlideshowFragmentElementId = "SLIDESHOW_FRAGMENT_ELEMENT_ID";

    /// <summary>
    /// id для тэга для refs
    /// </summary>    
    public const int TagForViewRefs = 0;

    /// <summary>
    /// id для тэга для id купона
    /// </summary>    
    public const int TagForCouponId = 1;

    /// <summary>
    /// id для тэга с id вопроса
    /// </summary>    
    public const int TagForQuestionId = 2;

    /// <summary>
    /// id для тэга с типом вопроса
    /// </summary>
    public const int TagForQuestionType = 3;

    /// <summary>
    /// Text of a dialog message. The keys below carry its buttons and extra data in the same
    /// Bundle.
    /// </summary>
    public const string MessageText = "MESSAGE_TEXT";

    /// <summary>
    /// положительный ответ
    /// </summary>    
    public const string PositiveButton = "POSITIVE_BUTTON";

    /// <summary>
    /// нейтральный ответ
    /// </summary>    
    public const string NeutralButton = "NEUTRAL_BUTTON";

    /// <summary>
    /// отрицательный ответ
    /// </summary>    
    public const string NegativeButton = "NEGATIVE_BUTTON";

    /// <summary>
    /// id сообщения с сервера
    /// </summary>    
    public const string DialogId = "DIALOG_ID_BUTTON";

    /// <summary>
    /// дополнительная информация
    /// </summary>    
    public const string MessageAdditionalInfo = "MESSAGE_ADDITIONAL_INFO";

    /// <summary>
    /// url
    /// </summary>    
    public const string MessageUrl = "MESSAGE_URL";

    /// <summary>
    /// телефон
    /// </summary>    
    public const string MessagePhone = "MESSAGE_PHONE";

    /// <summary>
    /// баллы
    /// </summary>    
    public const string MessagePoints = "MESSAGE_POINTS";

    /// <summary>
    /// слово "баллов"
    /// </summary>    
    public const string MessagePointsWord = "MESSAGE_POINTS_WORD";

    /// <summary>
    /// id карты лояльности
    /// </summary>
    public const string MessageCardId = "MESSAGE_CARD_ID";

    /// <summary>
    /// сумма, которую нужно ввести
    /// </summary>    
    public const string MessageAmount = "MESSAGE_AMOUNT";

    /// <summary>
    /// id сообщения
    /// </summary>    
    public const string MessageId = "MESSAGE_ID";

    /// <summary>
    /// id подарка, для которого выводится это сообщение
    /// </summary>    
    public const string PresentId = "PRESENT_ID";

    /// <summary>
    /// информация о последствиях этого действия (какова сумма к оплате, смотрите на кассе)
    /// </summary>    
    public const string MessageMultiplier = "MESSAGE_MULTIPLIER";

    /// <summary>
    /// год, возвращаемый диалогом выбора даты
    /// </summary>
    public const string DateDialogYear = "DATE_DIALOG_YEAR";

    /// <summary>
    /// месяц, возвращаемый диалогом выбора даты
    /// </summary>
    public const string DateDialogMonth = "DATE_DIALOG_MONTH";

    /// <summary>
    /// день, возвращаемый диалогом выбора даты
    /// </summary>
    public const string DateDialogDay = "DATE_DIALOG_DAY";

    /// <summary>
    /// час, возвращаемый диалогом выбора даты
    /// </summary>
    public const string TimeDialogHour = "TIME_DIALOG_HOUR";

    /// <summary>
    /// минута, возвращаемая диалогом выбора даты
    /// </summary>
    public const string TimeDialogMinute = "TIME_DIALOG_MINUTE";

    /// <summary>
    /// Screen rectangle and description height used to place a delivery hint over its target.
    /// </summary>
    public const string DoHintRect = "DO_HINT_RECT";

    public const string DoHintDescriptionHeight = "DO_HINT_DESCRIPTION_HEIGHT";

    /// <summary>
    /// Keys for reading back the rating, text, checkbox and points elements of a message.
    /// </summary>
    public const string MessageRateBarElement = "MESSAGE_RATE_BAR_ELEMENT";

    public const string MessageEditTextElement = "MESSAGE_EDIT_TEXT_ELEMENT";

    public const string MessageCheckboxElementText = "MESSAGE_CHECKBOX_ELEMENT_TEXT";

    public const string MessagePointsElement = "MESSAGE_POINTS_ELEMENT";

    /// <summary>
    /// Параметры для шаринга
    /// </summary>
    public const string SocialPostUrl = "SOCIAL_POST_URL";
    /// <summary>
    /// The message and group id used when sharing to a social network, next to SocialPostUrl.
    /// </summary>
    public const string SocialPostMessage = "SOCIAL_POST_MESSAGE";
    public const string SocialPosGroupId = "SOCIAL_POST_GROUP_ID";

    /// <summary>
    /// URL для браузера
    /// </summary>
    public const string IsSecuredUrl = "IS_SECURED";
    /// <summary>
    /// Extras for the in-app browser: the page body or URL, and whether the card should be
    /// remembered.
    /// </summary>
    public const string PageContent = "PAGE_CONTENT";
    public const string PageNeedToRememberCard = "NEED_TO_REMEMBER_CARD";
    public const string PageUrl = "PAGE_URL";

    /// <summary>
    /// Welcome screen button flag and the ApplicationScreenType passed between screens.
    /// </summary>
    public const string WillShowButtonOnWelcomeScreen = "WILL_SHOW_BUTTON_ON_WELCOME_SCREEN";
    public const string ApplicationScreenType = "APPLICATION_SCREEN_TYPE";

    /// <summary>
    /// How a screen was entered. The key string keeps the spelling used in the constant name.
    /// </summary>
    public const string ScreenEntringType = "SCREEN_ENTRING_TYPE";
    
    /// <summary>
    /// Cache kind for bitmaps. Preview and Section images are kept apart by this number.
    /// </summary>
    public class BitmapCacheType
    {
      public const int Preview = 1;

      public const int Section = 2;
    }

    /// <summary>
    /// Ids for the newer dialog set. This numbering is separate from DialogIds, so the same number
    /// can mean a different dialog there.
    /// </summary>
    public class NewDialogIds
    {
      /// <summary>
      /// [date] [text] [отрицательный ответ] [положительный ответ]
      /// </summary>
      public const int OK_MESSAGE = 1;

      /// <summary>
      /// Each id picks a dialog layout. Values must stay unique within this class.
      /// </summary>
      public const int OK_CANCEL_MESSAGE = 2;

      public const int ENTER_PROMOCODE_MESSAGE = 3;

      public const int LEAVE_FEEDBACK_AFTER_BC_MESSAGE = 4;

      public const int SELECTION_MESSAGE = 5;

      public const int ASK_TO_RATE_APP_MESSAGE = 6;

      public const int POINTS_ONLY_MESSAGE = 7;

      public const int SMS_DONATION_MESSAGE = 8;

      /// <summary>
      /// Ids for share dialogs, one per social network.
      /// </summary>
      public const int MAKE_VK_POST = 9;

      public const int MAKE_FB_POST = 10;

      public const int MAKE_TW_POST = 11;

      public const int MAKE_OD_POST = 12;
    }
 
    /// <summary>
    /// Dialog ids. Values from 0 to 61 are local dialogs. Values from 100 up are message kinds sent
    /// by the server.
    /// </summary>
    public class DialogIds
    {
      public const int REGISTRATION_NO_NETWORK = 0;
      public const int NO_INTERNET = 1;
      /// <summary>
      /// The value 2 is not used.
      /// </summary>
      public const int FORCE_UPDATE = 3;
      public const int POLITE_UPDATE = 4;
      public const int NEED_RESTART = 5;
      public const int FIRST_LAUNCH_EPIC_FUCKUP = 6;
      public const int EARLY_TO_USE_WELCOME_PRESENT = 7;
      public const int NOT_ENOUGH_POINTS = 8;

      /// <summary>
      /// перед тем как вывести qr-код в диалоге уточняем - не брал ли
      /// он нас на слабо 
      /// </summary>
      public const int BEFORE_SHOW_PRESENT_QRCODE = 9;
      public const int WRONG_PRICE = 10;
      public const int ENDED_CODES_DIALOG = 11;
      public const int DEBUG_LOG_MEDIA_NOT_MOUNTED = 12;
      public const int DEBUG_LOG_UNEXPECTED_ERROR = 13;
      public const int BIRTHDAY_INPUT_DIALOG = 14;
      public const int INVITE_FRIEND_CLICKED = 15;
      public const int VK_APP_NOT_FOUND = 16;
      public const int NEED_RESTART_AFTER_WIPE = 17;
      public const int BEELINE_INTERNET = 18;
      public const int CHECK_CONNECTION_SETTINGS = 19;
      public const int FIRST_LAUNCH_SERVICE_UNAVAILABLE = 20;
      public const int PRESENT_VALIDATION_SCREEN_LEAVE = 21;
      public const int LEAVE_FEEDBACK = 22;
      public const int LEAVE_MARKET_FEEDBACK = 23;
      public const int REDEEM_REMOTE_PRESENT = 24;
      public const int REDEEM_REMOTE_PRESENT_SUCCESS = 25;
      public const int TEXT_ONLY = 26;
      public const int PROCEED_PAY_WITH_POINTS = 27;
      public const int PAY_WITH_POINTS_VALIDATION_SCREEN_LEAVE = 28;
      public const int PROMOCODE_ENTER_MESSAGE = 29;
      public const int PROMOCODE_WRONG_MESSAGE = 30;
      public const int PROMOCODE_ASK_MESSAGE = 31;
      public const int LOW_SPACE_MESSAGE = 32;
      public const int BEELINE_INTERNET_NOT_FIRST_LAUNCH = 33;
      public const int RESTORE_ACCOUNT_FRAGMENT = 34;
      /// <summary>
      /// Hint dialogs take the range 40–47.
      /// </summary>
      public const int HINT_BONUSCARD_MAINSCREEN = 40;
      public const int HINT_FIRST_PRESENT_MAINSCREEN = 41;
      public const int HINT_BONUSCARD_SUM_SCREEN = 42;
      public const int HINT_EXIT_PRESENT_VALIDATION_SCREEN = 43;
      public const int HINT_POINTS_PRESENT_SCREEN = 44;
      public const int HINT_GET_PRESENT_SCREEN = 45;
      public const int HINT_BURGER_KING_MAIN_SCREEN = 46;
      public const int HINT_AUTO_LOYALTY_CARD_SCREEN = 47;
      public const int WEB_VIEW = 50;
      public const int SELECT_LANGUAGE = 60;
      public const int SELECT_CITY = 61;

      /// <summary>
      /// Server message dialogs start at 100. IsMessageFromServer must list every id in this group.
      /// </summary>
      public const int TEXT_PLAIN = 100;
      public const int TEXT_WITH_POINTS = 101;
      public const int POINTS_ONLY = 102;
      public const int TEXT_WITH_PHONE = 103;
      public const int TEXT_WITH_URL = 104;
      public const int TEXT_WITH_CARD = 105;

      /// <summary>
      /// Returns true only for ids 100–105. Any other id, including unknown ones, counts as a local
      /// dialog.
      /// </summary>
      public static bool IsMessageFromServer(int dialogId)
      {
        switch (dialogId)
        {
          case TEXT_PLAIN:
          case TEXT_WITH_POINTS:
          case POINTS_ONLY:
          case TEXT_WITH_PHONE:
          case TEXT_WITH_URL:
          case TEXT_WITH_CARD:
            return true;
          default:
            return false;
        }
      }
    }

    /// <summary>
    /// Tells the loader where a loaded image goes: an ImageView, a view background, or a QR code.
    /// </summary>
    public enum ImageTypesToLoad
    {
      ImageView,
      BackgroundImage,
      QRcode
    }

    /// <summary>
    /// Numeric validation card kinds. The numbering starts at 1, so 0 is not a valid kind.
    /// </summary>
    public class ValidationCardType
    {
      public const int BONUS_CARD = 1;

      public const int DISCOUNT_CARD = 2;

      public const int PRESENT = 3;

      public const int PAY_WITH_POINTS = 4;

      public const int SHOW_QR_CODE_CARD = 5;

      public const int SHOW_MARKET_QR_CODE = 6;
    }
  }
}
