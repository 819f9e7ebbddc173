/*
 * Text-field message that also reports a rating number and a selected outlet id.
 */
namespace BackendLibrary.Backend.Utils.Messages
{
  public interface IMessageWithStarsAndTextField : IMessageWithTextField, IMessage
  {
    int GetRatingNumber();

    int GetSelectedOutletId();
  }
}
