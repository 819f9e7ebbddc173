namespace BackendLibrary.Backend.EngineFolder.Network
{
  /// <summary>
  /// Состояние сети (все возможные варианты)
  /// </summary>
  /// 
  /// <remarks>
  /// Дата создания: 16.11.2012<br />
  /// Дата последнего обновления: 16.11.2012
  /// </remarks>
  public enum NetworkState
  {
    /// <summary>
    /// Есть интернет, но связи с сервером нет
    /// </summary>
    HasInternetButServiceUnvaliable,

    /// <summary>
    /// Интернета нету
    /// </summary>
    NoInternetConnection,
    
    /// <summary>
    /// Всё хорошо!
    /// </summary>
    NormalConnection,

    NotUpdated
  }
}
