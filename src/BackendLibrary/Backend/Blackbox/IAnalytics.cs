using BackendLibrary.Backend.ModelFolder;
using Newtonsoft.Json.Linq;
using BackendLibrary.Backend.Utils.Messages;

namespace BackendLibrary.Backend.Blackbox
{
  /// <summary>
  /// Интерфейс для платформ
  /// </summary>
  ///
  /// <remarks>
  /// Дата создания: 02.12.2014<br />
  /// Дата последнего обновления: 20.02.2015
  /// </remarks>
  public interface IAnalytics
  {
    #region Events

    /// <summary>
    /// Наше приложение открылось
    /// </summary>
    void APPLICATION_OPENED();

    /// <summary>
    /// Наше приложение закрылось
    /// </summary>
    void APPLICATION_CLOSED();

    /// <summary>
    /// Наше приложение свернулось
    /// </summary>
    void APPLICATION_PAUSED();

    /// <summary>
    /// Наше приложение развернулось
    /// </summary>
    void APPLICATION_RESUMED();

    /// <summary>
    /// Открытие экрана по карте лояльности
    /// </summary>
    /// <param name="card">Карта</param>    
    void CARD_OPENED(AbstractCard card);

    /// <summary>
    /// Открытие экрана по "поделиться" по карте
    /// </summary>
    /// <param name="card">Карта</param>
    void OFFER_SHARE_BUTTON_PRESSED(AbstractCard card);

    /// <summary>
    /// Открытие экрана с деталями купона по карте лояльности
    /// </summary>
    /// <param name="card">Карта</param>
    void CARD_OFFER_DETAILS_OPENED(AbstractCard card);

    /// <summary>
    /// Закрытие экрана с деталями купона по карте лояльности
    /// </summary>
    /// <param name="card">Карта</param>
    void CARD_OFFER_DETAILS_CLOSED(AbstractCard card);

    /// <summary>
    /// Карта проверена (валидирована)
    /// </summary>
    /// <param name="card">Карта</param>
    void CARD_VALIDATED(AbstractCard card);

    /// <summary>
    /// Нажатие на кнопку "позвонить" в карте типа "позвонить"
    /// </summary>
    /// <param name="cardId">Id карты</param>
    /// <param name="phoneId">Id телефона</param>
    void CALL_PHONE_CLICKED(int cardId, int phoneId);

    /// <summary>
    /// Нажатие на кнопку "открыть url" в карте типа "url"
    /// </summary>
    /// <param name="urlId">Id ссылки</param>
    void OPEN_URL_CLICKED(int cardId, int urlId);

    /// <summary>
    /// Открытие сообщения
    /// </summary>
    /// <param name="type">Тип сообщения</param>
    /// <param name="options">Дополнительные опции</param>
    void MESSAGE_OPENED(MessageLogicType type, params AnalyticsOption[] options);

    /// <summary>
    /// Закрытие сообщения
    /// </summary>
    /// <param name="type">Тип сообщения</param>
    /// <param name="options">Дополнительные опции</param>
    void MESSAGE_CLOSED(MessageLogicType type, params AnalyticsOption[] options);

    /// <summary>
    /// Нажатие кнопки в сообщении
    /// </summary>
    /// <param name="type">Тип сообщения</param>
    /// <param name="i18NIdentifier">Идентификатор кнопки</param>
    /// <param name="options">Дополнительные опции</param>
    void MESSAGE_BUTTON_CLICKED(MessageLogicType type, string i18NIdentifier, params AnalyticsOption[] options);

    /// <summary>
    /// Нажатие кнопки на экране
    /// </summary>
    /// <param name="screen">Тип экрана/активити</param>
    /// <param name="i18NIdentifier">Идентификатор кнопки</param>
    /// <param name="options">Дополнительные опции</param>
    void BUTTON_PRESSED(ApplicationScreenType screen, string i18NIdentifier, params AnalyticsOption[] options);

    /// <summary>
    /// Подсказка открыта
    /// </summary>
    /// <param name="hint">Тип хинта</param>
    void HINT_OPENED(HintType hint);

    /// <summary>
    /// Подсказка закрыта
    /// </summary>
    /// <param name="hint">Тип хинта</param>
    void HINT_CLOSED(HintType hint);

    /// <summary>
    /// Произвольное действие
    /// </summary>
    /// <param name="eventKey">Произвольный ключ</param>
    /// <param name="options">Дополнительные опции</param>
    void CUSTOM_EVENT(string eventKey, params AnalyticsOption[] options);

    /// <summary>
    /// Отправка собранных значений
    /// </summary>
    /// <param name="type">Тип</param>
    /// <param name="value">Значение</param>
    void SET_VALUE(AnalyticsOption.AnalyticsValues type, int value);

    #endregion
  }
}
