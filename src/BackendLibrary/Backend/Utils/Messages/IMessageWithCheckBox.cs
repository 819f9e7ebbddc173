/*
 * Message that also reports whether its check box is ticked.
 */
namespace BackendLibrary.Backend.Utils.Messages
{
  public interface IMessageWithCheckBox : IMessage
  {
    bool GetCheckBoxState();
  }
}
