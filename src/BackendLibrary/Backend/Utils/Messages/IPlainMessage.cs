namespace BackendLibrary.Backend.Utils.Messages
{
  /// <summary>
  /// A dialog with a text and buttons only.
  /// </summary>
  public interface IPlainMessage : IMessage
  {
  }
}
