using BackendLibrary.Backend.ModelFolder;

namespace BackendLibrary.Backend.ModelFolder
{
  /// <summary>
  /// тип карточки в отображении внутри раздела
  /// </summary>
  /// 
  /// <remarks>
  /// Дата создания: 30.01.2013<br />
  /// Дата последнего обновления: 06.11.2013
  /// </remarks>
  public enum MenuCardType
  {
    /// <summary>
    /// подарок
    /// </summary>
    Present,

    /// <summary>
    /// купон
    /// </summary>
    Offer,

    /// <summary>
    /// пункт меню
    /// </summary>
    MenuItem
  }
}
