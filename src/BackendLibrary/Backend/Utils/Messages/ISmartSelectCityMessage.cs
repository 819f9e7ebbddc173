/*
 * Message for picking a city or district: it can auto-detect location, test a coordinate against a
 * district polygon, update the detected-city text and return the selected answer.
 */
namespace BackendLibrary.Backend.Utils.Messages
{
  using System.Collections.Generic;
  using BackendLibrary.Backend.ModelFolder.Internal;

  public interface ISmartSelectCityMessage : IMessage
  {
    bool CanAutoDetectLocation();

    void DetectLocation();

    bool IsLocationInPolygon(List<DistrictPolygonPoint> districtPolygonPoints, double latitude, double longitude);

    void UpdateAutoDetectionCityText(string name);

    void ShowFullDistrictsList(string text);

    string GetSelectedAnswer();
  }
}
