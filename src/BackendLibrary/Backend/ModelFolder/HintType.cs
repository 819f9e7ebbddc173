/*
 * Hint kinds; IAnalytics HINT_OPENED and HINT_CLOSED take one to report which hint was shown or
 * closed.
 */
namespace BackendLibrary.Backend.ModelFolder
{
  public enum HintType
  {
    MainScreenBonusCard,

    MainScreenFirstPresent,

    PresentScreenPoints,

    PresentScreenHowToGetPresent,

    SumScreenHowToUseBonusCard,

    MainScreenDoNotForgetBonusCard,

    BurgerKingMainScreenHint,

    Default,

    DigitalQrCodeButtonHint
  }
}
