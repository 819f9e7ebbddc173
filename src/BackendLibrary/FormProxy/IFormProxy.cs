namespace BackendLibrary.FormProxy
{
  using BackendLibrary.Backend.ModelFolder.Forms;
 
  /// <summary>
  /// прокси интерфейс для страницы с запрашиваемыми у клиента данными
  /// приложение не хранит в памяти всю информацию о форме.
  /// оно "подцепляется" к представлению (экрану) и по запросу и собирает
  /// нужные ему данные
  /// </summary>
  ///
  /// <remarks>
  /// Дата создания: 18.01.2013<br />
  /// Дата последнего обновления: 29.11.2013
  /// </remarks>
  public interface IFormProxy
  {
    /// <summary>
    /// платформа ответит на вопрос относительно своего типа
    /// </summary>
    /// <returns>современное состояние ответа для поля формы</returns>
    object GetAnswer();

    /// <summary>
    /// возьми поле, которое ты реализуешь
    /// </summary>
    /// <returns></returns>
    Field GetField();

    /// <summary>
    /// сообщение об ошибке введенных данных
    /// </summary>
    void HightlightWrongAnswer();

    /// <summary>
    /// переставить фокус на редактируемый атрибут
    /// </summary>
    void SetFocusToAnswer();
  }
}
