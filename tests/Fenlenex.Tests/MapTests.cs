/*
 * Checks the outlet map: its markers, the card a marker opens with its rows and phone link, and
 * the route button's need for the location permission. One test edits the catalogue of a server
 * made before the app exists, so it takes no lock.
 */
using Xunit;

namespace Fenlenex.Tests
{
    public class MapTests
    {
        [Fact]
        public void TheMapShowsTheOutletsAndAMarkersCardCallsItsPhone()
        {
            using var app = Guest.OnMainScreen();
            app.TapCard("Our coffee houses");
            Assert.Contains("activity MapWithMarkersActivity", app.Screen);
            foreach (var outlet in new[] { "Fenlenex on Tverskaya", "Fenlenex on Arbat", "Fenlenex on Pyatnitskaya", "Fenlenex on Nevsky" })
            {
                Assert.Contains("marker \"" + outlet + "\"", app.Screen);
            }
            Assert.DoesNotContain("#on_map_card", app.Screen);
            // Marker index 1 opens Arbat's card; before any marker is picked, no card is shown.
            app.Do("pick map 1");
            Assert.Contains("TextView#map_card_text_title \"Fenlenex on Arbat\"", app.Screen);
            Assert.Contains("\"Arbat St, 10, Moscow\"", app.Screen);
            Assert.Contains("\"Arbatskaya\"", app.Screen);
            Assert.Contains("\"Every day 08:00-22:00\"", app.Screen);
            // The phone row links to a dial of the outlet's number.
            Assert.Contains("dat=tel:+74951234562", app.Do("pick map_card_text_phones 0"));
        }

        [Fact]
        public void AnOutletWithoutHoursOrMetroShowsNeitherRow()
        {
            using var server = AppOnDevice.NewServer();
            // Outlet 3, Nevsky, gets empty hours and null stations. Both must hide their rows
            // while the address row stays.
            server.Catalogue.Outlets[3].OpeningHours = "";
            server.Catalogue.Outlets[3].MetroStations = null;
            using var app = Guest.OnMainScreen(server);
            app.TapCard("Our coffee houses");
            app.Do("pick map 3");
            Assert.Contains("TextView#map_card_text_title \"Fenlenex on Nevsky\"", app.Screen);
            Assert.Contains("#map_card_address_layout", app.Screen);
            Assert.DoesNotContain("#map_card_time_view", app.Screen);
            Assert.DoesNotContain("#map_card_metro_stations_view", app.Screen);
        }

        [Fact]
        public void DirectionsNeedTheLocationAndOpenTheRouteFromThePhone()
        {
            using var app = Guest.OnMainScreen();
            app.TapCard("Our coffee houses");
            app.Do("pick map 0");
            app.Do("tap navigation_button_right");
            Assert.Contains("permission prompt: allow android.permission.ACCESS_FINE_LOCATION", app.Screen);
            // Denying the permission gives an error and no route. The second tap, with the
            // permission granted, opens a route from the phone's position to the outlet.
            app.Do("permission deny");
            Assert.Contains("Cannot find your location. Please check the location settings.", app.Screen);
            Assert.DoesNotContain("maps.google.com", app.Screen);
            app.Do("tap dialog_positive_button");
            app.Do("tap navigation_button_right");
            var route = app.Do("permission grant");
            Assert.Contains("dat=http://maps.google.com/maps?saddr=55.7558,37.6173&daddr=55.7576,37.6136", route);
        }
    }
}
