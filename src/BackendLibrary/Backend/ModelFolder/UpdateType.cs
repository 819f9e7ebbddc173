namespace BackendLibrary.Backend.ModelFolder
{
  /// <summary>
  /// тип обновления в приложении
  /// </summary>
  /// 
  /// <remarks>
  /// Дата создания: 07.02.2013<br />
  /// Дата последнего обновления: 25.03.2013
  /// </remarks>
  public enum UpdateType
  {
    /// <summary>
    /// вежливое обновление, можно отменить
    /// </summary>
    Polite,

    /// <summary>
    /// принудительное обновление, нельзя отменить
    /// </summary>
    Force
  }
}
