namespace BackendLibrary
{
  /// <summary>
  /// варианты событий активити:<br />
  /// 1) события текущего экрана<br />
  /// 2) экран уже не отображается, мотыляем в запросах, ждем результатов<br />
  /// 3) получили результат запросов, экран нужно обновить<br />
  /// 4) завершение приложения<br />
  /// 5) все остальные события
  /// </summary>
  ///
  /// <remarks>
  /// Дата создания: 23.10.2012<br />
  /// Дата последнего обновления: 15.11.2012
  /// </remarks>
  public enum ApplicationScreenType
  {
    /// <summary>
    /// Values follow declaration order. Inserting a member shifts the numbers of all later members,
    /// which matters wherever they are stored or compared as numbers.
    /// </summary>
    LoadingScreen,
    InfoScreen,
    PersonalInfoScreen,
    MainScreen,
    DebugScreen,
    SumInputScreen,
    BonusCardValidationScreen,
    DiscountCardValidationScreen,
    PayWithPointsCardScreen,
    PayWithPointsCardValidationScreen,
    PresentScreen,
    PresentValidationScreen,
    OfferScreen,
    FollowGroupVkontakteScreen,
    FollowGroupFacebookScreen,
    LikeFacebookScreen,
    FollowTripadvisorScreen,
    MakeCallCardScreen,
    OpenUrlCardScreen,
    PosOnMapCardScreen,
    DeliveryOrMenuScreen,
    DeliveryCategoryScreen,
    DeliveryMenuItemScreen,
    DeliveryFormScreen,
    DeliveryCartScreen,
    SlideshowScreen,
    FormCardScreen,
    PayBySmsCardScreen,
    SendSmsMessageScreen,
    FullSectionScreen,
    SettingsScreen,
    TechsupportScreen,
    InviteFriendFirstScreen,
    InviteFriendSecondScreen,
    GiftCertificateImagesScreen,
    GiftCertificateItemScreen,
    GiftCertificateFormScreen,
    BankCardsListScreen,
    BillingsListScreen,
    BillScreen,
    ExternalRegistrationStartScreen,
    ExternalRegistrationFormScreen,
    SmsAuthorizationScreen,
    BankCardInputInfomationScreen,
    PaymentStartScreen,
    PaymentStatusScreen,
    SocialLoginScreen,
    /// <summary>
    /// Default sits in the middle of the list, so members after it have higher numbers than
    /// Default.
    /// </summary>
    Default,
    MulticodeCartScreen,
    FollowInstagramScreen,
    FeedbackMainPage,
    DOCategoryScreen,
    DOMenuScreen,
    DOPositionScreen,
    DOProcessesScreen,
    DOCartScreen,
    FormScreen,
    DOCheckoutScreen,
    DOStatusScreen,
    DOOrderScreen
  }
}
