namespace BackendLibrary.Backend.Network.Responses
{
  /// <summary>
  /// Список ошибок при который транзакция не может быть проведена сервером.
  /// </summary>
  ///
  /// <remarks>
  /// Дата создания: 03.08.2013<br />
  /// Дата последнего обновления: 03.08.2013
  /// </remarks>
  public enum PendingRejectedReason
  {
    /// <summary>
    /// Ошибка сервера
    /// </summary>
    Error,

    /// <summary>
    /// Сервер вернул отрицательный баланс по данному билету.
    /// </summary>
    LowCredit,

    /// <summary>
    /// Билет не найден в БД.
    /// </summary>
    NotFound,
  }
}
