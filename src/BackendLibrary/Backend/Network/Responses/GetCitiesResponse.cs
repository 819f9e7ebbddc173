/*
 * Builds two District lists from a get-cities reply: flat cities in the older multicity format,
 * and districts that also carry map polygons. Each polygon is a list of points read in document
 * order, and each district holds its polygons. Both lists go through District.PriorityComparator
 * once they are filled, so their final order follows that comparator and not the reply.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BackendLibrary.Backend.ModelFolder.Internal;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// &lt;response type="get-cities"&gt;&lt;text-to-ask-city&gt;..&lt;/text-to-ask-city&gt;
    /// &lt;cities&gt;&lt;city id="1" priority="1"&gt;name&lt;/city&gt;*&lt;/cities&gt; (old multicity)
    /// &lt;districts&gt;&lt;district id="1" priority="1.5"&gt;&lt;name&gt;..&lt;/name&gt;&lt;polygons&gt;&lt;polygon&gt;&lt;point latitude="55.7"
    /// longitude="37.6" ordinal="0"/&gt;*&lt;/polygon&gt;*&lt;/polygons&gt;&lt;/district&gt;*&lt;/districts&gt;&lt;/response&gt;
    /// (decimals with '.'; a negative district priority marks a featured district).
    /// </summary>
    public class GetCitiesResponse : Response
    {
        public string TextToAskCity { get; private set; }
        public List<District> Cities { get; private set; }
        public List<District> Districts { get; private set; }

        public GetCitiesResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            TextToAskCity = RootElement.GetCData("text-to-ask-city") ?? "";
            Cities = new List<District>();
            foreach (var city in RootElement.GetElementsList("cities", "city"))
            {
                // A city's name is its element text. A missing priority becomes "0", and the
                // invariant culture makes "1.5" read as 1.5 even on a device that writes decimals
                // with a comma.
                Cities.Add(new District(Convert.ToInt32(city.GetAttributeValue("id")), city.Value,
                    Convert.ToSingle(city.GetAttributeValue("priority") ?? "0", CultureInfo.InvariantCulture)));
            }
            Cities.Sort(District.PriorityComparator);

            Districts = new List<District>();
            foreach (var district in RootElement.GetElementsList("districts", "district"))
            {
                var polygons = new List<DistrictPolygon>();
                foreach (var polygon in district.GetElementsList("polygons", "polygon"))
                {
                    var points = new List<DistrictPolygonPoint>();
                    // Points are added in the order they appear; the ordinal is stored with each
                    // point, but nothing here sorts by it.
                    foreach (var point in polygon.Elements("point"))
                    {
                        // Coordinates also use the invariant culture, so a latitude of "55.7"
                        // parses to 55.7 on any device; the plain-digit ordinal needs no culture.
                        points.Add(new DistrictPolygonPoint(
                            Convert.ToDouble(point.GetAttributeValue("latitude"), CultureInfo.InvariantCulture),
                            Convert.ToDouble(point.GetAttributeValue("longitude"), CultureInfo.InvariantCulture),
                            Convert.ToInt32(point.GetAttributeValue("ordinal"))));
                    }
                    polygons.Add(new DistrictPolygon(points));
                }
                // Unlike a city, a district takes its name from the CDATA of its name child, with
                // an empty string when that child is absent.
                Districts.Add(new District(Convert.ToInt32(district.GetAttributeValue("id")), district.GetCData("name") ?? "",
                    Convert.ToSingle(district.GetAttributeValue("priority") ?? "0", CultureInfo.InvariantCulture), polygons));
            }
            Districts.Sort(District.PriorityComparator);
        }
    }
}
