namespace BackendLibrary.Backend.ModelFolder.Questions
{
  /// <summary>
  /// содержит типы вспомогательных вопросов, которые могут задаваться пользователю
  /// </summary>
  /// 
  /// <remarks>
  /// Дата создания: 15.11.2012<br />
  /// Дата последнего обновления: 10.06.2013
  /// </remarks>
  public enum QuestionType
  {
    /// <summary>
    /// ввод телефона с предзаполненной "7"
    /// </summary>
    EditPhone,
    
    /// <summary>
    /// ввод электронного адреса
    /// </summary>
    EditEmail,

    /// <summary>
    /// ввод числа
    /// </summary>
    EditNumber,

    /// <summary>
    /// ввод текста
    /// </summary>
    EditText,

    /// <summary>
    /// ввод даты
    /// </summary>
    Date,

    /// <summary>
    /// булев вопрос (да - нет)
    /// </summary>
    Toggle,

    /// <summary>
    /// выпадающий список
    /// </summary>
    Combobox,

    /// <summary>
    /// ввод пароля
    /// </summary>
    Password,  
    
    /// <summary>
    /// обычный EditText с большим числом строк
    /// </summary>
    MutliLineEditText,

    /// <summary>
    /// время
    /// </summary>
    Time,

    /// <summary>
    /// просто текст без возможности изменения
    /// </summary>
    TextOnly
  }
}
