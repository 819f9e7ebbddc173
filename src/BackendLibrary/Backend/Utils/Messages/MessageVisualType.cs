namespace BackendLibrary.Backend.Utils.Messages
{
  /// <summary>
  /// Тип вида сообщения - второй уровень абстракции - здесь мы определяем
  /// как будет визуализировано сообщение
  /// </summary>
  /// 
  /// <remarks>
  /// Дата создания: 18.11.2012<br />
  /// Дата последнего обновления: 17.01.2013
  /// </remarks>
  public enum MessageVisualType
  {
    /// <summary>
    /// Начисление бонусов - над иконкой
    /// </summary>
    BadgePoints,

    /// <summary>
    /// Обычный текст, как информация (уведомление)
    /// </summary>
    PlainTextMessage,

    /// <summary>
    /// Сообщение с полем ввода
    /// </summary>
    MessageWithTextField,

    /// <summary>
    /// Сообщение со вспомогательными вопросами
    /// </summary>
    MessageWithSelection,

    /// <summary>
    /// Сообщение с квадратиком проверки
    /// </summary>
    MessageWithCheckBox,

    /// <summary>
    /// Сообщение с базой данных ресторанов
    /// </summary>
    MessageWithStarsAndTextField,

    /// <summary>
    /// Сообщение для открытия специального окна для ввода адреса
    /// </summary>
    SmartSelectDistrictMessage,

    /// <summary>
    /// Message shown as HTML content. It is added last so the earlier visual type numbers stay the
    /// same.
    /// </summary>
    HtmlMessage
  }
}
