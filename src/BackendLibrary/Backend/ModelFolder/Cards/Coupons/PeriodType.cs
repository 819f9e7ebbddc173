namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
  /// <summary>
  /// тип периода действия купона
  /// </summary>
  /// 
  /// <remarks>
  /// Дата создания: 15.11.2012<br />
  /// Дата последнего обновления: 15.11.2012
  /// </remarks>
  public enum PeriodType
  {
    /// <summary>
    /// интервал
    /// </summary>
    Interval,
    
    /// <summary>
    /// дни недели
    /// </summary>
    DaysOfWeek
  }
}
