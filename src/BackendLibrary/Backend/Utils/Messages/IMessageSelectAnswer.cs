namespace BackendLibrary.Backend.Utils.Messages
{
  /// <summary>
  /// Интерфейс для сообщения с возможностью множественного выбора
  /// </summary>
  /// 
  /// <remarks>
  /// Дата создания: 17.01.2013<br />
  /// Дата последнего обновления: 17.01.2013
  /// </remarks>
  public interface IMessageSelectAnswer : IMessage
  {
    /// <summary>
    /// Достаем строку-множество с answerId, checked через разделитель,
    /// например, "0,0;1,0;2,0"
    /// </summary>
    /// <returns>Множество, где через точку с запятой разделены строки вида {answerId: int, checked: boolean},
    /// например, "0,0;1,0;2,0"</returns>
    string GetSelectorAnswer();
  }
}
