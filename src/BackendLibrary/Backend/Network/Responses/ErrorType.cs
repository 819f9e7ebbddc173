namespace BackendLibrary.Backend.Network.Responses
{
  /// <summary>
  /// тип ошибки с сервера
  /// </summary>
  /// 
  /// <remarks>
  /// Дата создания: 19.11.2012<br />
  /// Дата последнего обновления: 03.08.2013
  /// </remarks>
  public enum ErrorType
  {
    /// <summary>
    /// Bad Request (1.2, 1.15)
    /// наша ошибка: программист накосячил, надо разобраться и всё переделать
    /// </summary>
    BadRequest,

    /// <summary>
    /// ForceUpdate (1.4)
    /// форсируем обновление, показываем Messages[2], (1.24)
    /// </summary>
    ForceUpdate,

    /// <summary>
    /// внутренняя ошибка севрера!
    /// </summary>
    InternalError,

    /// <summary>
    /// NotRegistered (1.20)
    /// нет регистрации! заново переустановить приложение... (1.21)
    /// </summary>
    NotRegistered,

    /// <summary>
    /// BadServer (1.20?7)
    /// </summary>
    BadServer,

    /// <summary>
    /// чистка приложения
    /// </summary>
    Wipe,

    /// <summary>
    /// если ничего не попало под условие
    /// </summary>
    Default
  }
}
