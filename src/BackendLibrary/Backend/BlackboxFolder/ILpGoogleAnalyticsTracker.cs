/*
 * Analytics sink for events, values and page views; each call has a ForPartnerId variant that
 * takes an extra tracking account string.
 */
namespace BackendLibrary.Backend.BlackboxFolder
{
  public interface ILpGoogleAnalyticsTracker
  {
    /// <summary>
    /// Label defaults to empty and param to zero.
    /// </summary>
    void SendEvent(string key, string value, string label = "", int param = 0);

    void SendEventForPartnerId(string key, string value, string trackingAccount, string label = "", int param = 0);

    void SetValue(int type, string value);

    void SetValueForPartnerId(int type, string value, string trackingAccount);

    void TrackPage(string screen);

    void TrackPageForPartnerId(string screen, string trackingAccount);
  }
}
