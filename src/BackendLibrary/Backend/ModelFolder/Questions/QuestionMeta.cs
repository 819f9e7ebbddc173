namespace BackendLibrary.Backend.ModelFolder.Questions
{
  /// <summary>
  /// Если это вопрос анкеты, то Meta используется для идентификации
  /// всех восьми основных полей (name, start и тд)<br />
  /// Туда попадут с моделью персоней.
  /// Фактически это тоже самое DataObjects.UserInfoPersonalDataMetaType,
  /// Но к сожалению без внешнего интерфейса слишком многое меняется???
  /// </summary>
  ///
  /// <remarks>
  /// Дата создания: 30.11.2012<br />
  /// Дата последнего обновления: 09.01.2013
  /// </remarks>
  public enum QuestionMeta
  {
    /// <summary>
    /// Default marks a question that is not tied to a personal field. The other members name the
    /// personal data field that an answer fills.
    /// </summary>
    Default,
    Name,
    Surname,
    Birthdate,
    Phone,
    Email,
    Zip
  }
}
