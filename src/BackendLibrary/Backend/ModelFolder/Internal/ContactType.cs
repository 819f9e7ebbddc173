namespace BackendLibrary.Backend.ModelFolder.Internal
{
  /// <summary>
  /// тип контакта
  /// если не меняется, то тип прописан в DataObjects.ContactType
  /// </summary>
  /// 
  /// <remarks>
  /// Дата создания: 05.12.2012<br />
  /// Дата последнего обновления: 28.05.2014
  /// </remarks>
  public enum ContactType
  {
    /// <summary>
    /// Numbers follow declaration order, so new contact kinds should be added after Email to keep
    /// the existing numbers.
    /// </summary>
    Twitter,

    Facebook,

    Vkontakte,

    Instagram,

    Odnoklassniki,

    Foursquare,

    Tripadvisor,

    Default,

    Email
  }
}
