namespace BackendLibrary.Backend.ModelFolder
{
  /// <summary>
  /// тип транзакции
  /// </summary>
  /// 
  /// <remarks>
  /// Дата создания: 05.02.2013<br />
  /// Дата последнего обновления: 29.10.2014
  /// </remarks>
  public enum PendingType
  {
    /// <summary>
    /// получение подарка
    /// </summary>
    Present,
    
    /// <summary>
    /// проверка бонусной карты (бонусный билет)
    /// </summary>
    BonusCard,
    
    /// <summary>
    /// проверка дисконтной карты (скидочный билет)
    /// </summary>
    DiscountCard,
    
    /// <summary>
    /// покупка за баллы
    /// </summary>
    PayWithPointsCard
  }
}
