namespace BackendLibrary.Backend.Utils.Messages
{
  /// <summary>
  /// A dialog showing earned points (with or without a text).
  /// </summary>
  public interface IMessageWithPoints : IMessage
  {
  }
}
