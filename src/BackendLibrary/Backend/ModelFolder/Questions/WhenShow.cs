namespace BackendLibrary.Backend.ModelFolder.Questions
{
  /// <summary>
  /// вспомогательный вопрос задаётся в определенный момент жизни приложения
  /// </summary>
  /// 
  /// <remarks>
  /// Дата создания: 07.11.2012<br />
  /// Дата последнего обновления: 11.01.2013
  /// </remarks>
  public enum WhenShow
  {
    /// <summary>
    /// по умолчанию - без значения
    /// </summary>
    Default,

    /// <summary>
    /// показать при первом запуске приложения
    /// </summary>
    FirstLaunch,

    /// <summary>
    /// показать при втором запуске приложения
    /// </summary>
    SecondLaunch,

    /// <summary>
    /// задать вопрос после валидации карт лояльности
    /// </summary>
    AfterValidation,

    /// <summary>
    /// показывается взамен обычного экрана, распознается по заполненному атрибуте messages
    /// </summary>
    MessageBoxInsteadOfScreen,

    AfterAction
  }
}
