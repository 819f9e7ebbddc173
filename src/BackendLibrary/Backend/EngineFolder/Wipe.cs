using System;

namespace BackendLibrary.Backend.EngineFolder
{
  /// <summary>
  /// флаги wipe'а
  /// </summary>
  /// 
  /// <remarks>
  /// Дата создания: 10.06.2013<br />
  /// Дата последнего обновления: 21.04.2014
  /// </remarks>
  [Flags]
  public enum Wipe
  {
    /// <summary>
    /// очистка ничего не делает
    /// </summary>
    None = 0x00,

    Unknown = None,

    /// <summary>
    /// очистка модели приложения
    /// </summary>
    Model = 0x01,
   
    /// <summary>
    /// очистка картинок карт в файловой системе
    /// </summary>
    CardsImages = 0x02,

    /// <summary>
    /// очистка картинок разделов в файловой системе
    /// </summary>
    SectionsImages = 0x04,

    /// <summary>
    /// очистка логов в файловой системе
    /// </summary>
    Logs = 0x08,

    /// <summary>
    /// всё, кроме Keychain'а
    /// </summary>
    All = 0x10,
    
    /// <summary>
    /// очистка keychain'а
    /// </summary>
    Keychain = 0x20
  }
}
