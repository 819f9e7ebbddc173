namespace BackendLibrary.Backend.EngineFolder
{
  /// <summary>
  /// класс-контейнер с константами адресов запросов к серверу
  /// </summary>
  ///
  /// <remarks>
  /// Дата создания: 30.11.2012<br />
  /// Дата последнего обновления: 10.10.2013
  /// </remarks>
  public static class RequestsConstants
  {
    /// <summary>
    /// запрос на регистрацию
    /// (в модели уже записаны DeviceType, AppInfo, UserInfo, отдаём data)
    /// </summary>
    public const string Register = "register";

    /// <summary>
    /// запрос на получение списка языков (приложения)
    /// </summary>
    public const string GetLanguages = "get-languages";

    /// <summary>
    /// запрос на получение локализованных строк
    /// </summary>
    public const string GetI18N = "get-i18n";

    /// <summary>
    /// запрос на отправку доп. данных о пользователе
    /// </summary>
    public const string SendUserData = "send-user-data";

    /// <summary>
    /// запрос списка городов
    /// </summary>
    public const string GetCities = "get-cities";

    /// <summary>
    /// запрос информации об авторе (+ присланы токены соц. сетей)
    /// </summary>
    public const string GetPartnerInfo = "get-partner-info";

    /// <summary>
    /// изменение текущего города
    /// </summary>
    public const string ChangeCity = "change-city";

    /// <summary>
    /// изменение текущего языка
    /// </summary>
    public const string ChangeLanguage = "change-language";

    /// <summary>
    /// синхронизация с сервером
    /// только на выход, приложение синхронизируется с сервером (считывает
    /// и записывает накопленную статистику)
    /// </summary>
    public const string Sync = "sync";

    /// <summary>
    /// отправка отладочного лога
    /// </summary>
    public const string Log = "log";

    /// <summary>
    /// запрос на получение меню
    /// </summary>
    public const string SyncMenu = "sync-menu";

    /// <summary>
    /// запрос на получение сертификатов
    /// </summary>
    public const string SyncGiftCertificates = "sync-gift-certificates";

    /// <summary>
    /// запрос геозон для пушей
    /// </summary>
    public const string SyncGeofences = "sync-geofences";

    /// <summary>
    /// заказ доставки
    /// </summary>
    public const string AddDeliveryOrder = "add-delivery-order";

    /// <summary>
    /// сообщение об ошибке
    /// </summary>
    public const string Error = "error";

    /// <summary>
    /// Проверка введенного промокода
    /// </summary>
    public const string CheckPromoCode = "check-promo-code";

    /// <summary>
    /// генерация промокода для приглашения друга
    /// </summary>
    public const string GenerateInviteFriendPromoCode = "generate-invite-friend-promo-code";

    /// <summary>
    /// Получение токена для авторизации на платежном шлюзе Best2pay
    ///</summary>
    public const string GetBest2PayToken = "get-best2pay-token";

    /// <summary>
    /// отсылка на сервер заполненную форм
    /// </summary>
    public const string SubmitForm = "submit-form";

    /// <summary>
    /// Restore points to new account.
    /// </summary>
    public const string RestorePoints = "restore-account";

    /// <summary>
    /// Запрос на получение СМС кода для подтверджения телефона 
    /// </summary>
    public const string PhoneConfirmationGetSmsCode = "request-phone-confirmation-sms-code";

    /// <summary>
    /// отправка смс кода подтверждения на сервер
    /// </summary>
    public const string ConfirmPhone = "confirm-phone";

    /// <summary>
    /// получение токена для перехода.
    /// </summary>
    public const string GetPersonalUrlToken = "get-personal-url-token";

    /// <summary>
    /// Request names for gift certificates, bank cards, bills, forms and SMS registration. The
    /// strings must match the names the server expects.
    /// </summary>
    public const string BuyGiftCertificate = "buy-gift-certificate";

    public const string BoundBankCards = "bound-bank-cards";

    public const string GetDigitalCodeForQrCode = "get-digital-code-for-qrcode";

    public const string GetBills = "get-bills";

    public const string GetForm = "get-form";

    /// <summary>
    /// Registration of a new client through SMS code request and verification. A client existence
    /// check is also available.
    /// </summary>
    public const string RegisterNewClient = "register-new-client";

    public const string SmsCodeRequest = "sms-code-request";

    public const string SmsVerification = "sms-verification";

    public const string CheckClientExistence = "check-client-existence";
  }
}
