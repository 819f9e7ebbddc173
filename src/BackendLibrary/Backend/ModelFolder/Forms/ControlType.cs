namespace BackendLibrary.Backend.ModelFolder.Forms
{
  /// <summary>
  /// тип контрола (отображаем это поле в виде поля ввода / даты / дизбля...
  /// </summary>
  /// 
  /// <remarks>
  /// Дата создания: 15.01.2013<br />
  /// Дата последнего обновления: 09.08.2013
  /// </remarks>
  public enum ControlType
  {
    /// <summary>
    /// строка - <EditText />
    /// </summary>
    Text,

    /// <summary>
    /// число - <EditText />
    /// </summary>
    Number,

    /// <summary>
    /// дата - <DatepickerView />
    /// </summary>
    Date,

    /// <summary>
    /// время - <DatepickerView />
    /// </summary>
    Time,
    
    /// <summary>
    /// список - <select />
    /// </summary>
    Select,

    /// <summary>
    /// фоновый текст без различных элементов (заголовок, абзац, html)
    /// с этим типом работает только в сочетании с типами подтипами header и paragraph
    /// </summary>
    TextBlock
  }
}
