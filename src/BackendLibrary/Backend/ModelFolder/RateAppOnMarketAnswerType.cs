/*
 * Three answers to a request to rate the app on a market.
 */
namespace BackendLibrary.Backend.ModelFolder
{
  public enum RateAppOnMarketAnswerType
  {
    Agree,
    DoNotDisturb,
    Later
  }
}
