/*
 * Four feedback kinds; None and Default are separate members.
 */
namespace BackendLibrary.Backend.ModelFolder
{
  public enum FeedbackType
  {
    None,
    Default,
    Kitchen,
    Service
  }
}
