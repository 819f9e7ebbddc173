namespace BackendLibrary.Backend.ModelFolder.Forms
{
  /// <summary>
  /// различные типы для поля
  /// </summary>
  /// 
  /// <remarks>
  /// Дата создания: 15.01.2013<br />
  /// Дата последнего обновления: 09.08.2013
  /// </remarks>
  public enum ControlSubtype
  {
    /// <summary>
    /// простой текст
    /// </summary>
    Plain,
    
    /// <summary>
    /// слова с большой буквы - для имен и т.д.
    /// </summary>
    CamelCase,
    
    /// <summary>
    /// фоматированная строка для e-mail'a
    /// </summary>
    Email,

    /// <summary>
    /// текст лишь из цифр
    /// </summary>
    Number,
    
    /// <summary>
    /// телефон
    /// </summary>
    Phone,
    
    /// <summary>
    /// пароль
    /// </summary>
    Password,

    /// <summary>
    /// самое обычное текстовое поле с несколькими строками
    /// </summary>
    Multiline,

    /// <summary>
    /// спиннер listview - одно- множественный выбор (в зависимости от ControlType)
    /// вариант датепикера
    /// </summary>
    Spinner,

    /// <summary>
    /// выпадающeе списки, выбор одного из варианта - checkbutton дисмэ... apple для национального выбора способа оплаты
    /// </summary>
    Dropdown,

    /// <summary>
    /// выбор одного из вариантов (радио-кнопки), спиннер, даты, дисмы...
    /// </summary>
    Radio,
    /// <summary>
    /// A radio choice that also has a text field.
    /// </summary>
    RadioWithText,

    /// <summary>
    /// выбор нескольких вариантов
    /// склонен к тому, что его сделают однострочным и несворачиваемым
    /// список с выбором нескольких элементов
    /// </summary>
    Multiselect,

    /// <summary>
    /// заголовок с фоном
    /// </summary>
    Header,

    /// <summary>
    /// абзац текста - без фона
    /// </summary>
    Paragraph,

    /// <summary>
    /// html из многих интересных тегов, но без url = :(
    /// </summary>
    SimpleHtml,

    Default
  }
}
