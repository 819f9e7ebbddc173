namespace BackendLibrary.Backend.Utils.Messages
{
  /// <summary>
  /// Интерфейс для сообщения с возможностью ввода в него текста.
  /// </summary>
  /// <remarks>
  /// Дата создания: 18.01.2013<br />
  /// Дата последнего обновления: 18.01.2013
  /// </remarks>
  public interface IMessageWithTextField : IMessage
  {
    /// <summary>
    /// Returns the text the user entered in the message.
    /// </summary>
    string GetTextFieldAnswer();
  }
}
