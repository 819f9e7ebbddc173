/*
 * Exercises the settings screen: city and language choice, the profile form, push notifications
 * and geofencing. Each test is checked against the client record the server keeps.
 * Steps.OpenSettings is the entry point of every test. Steps.WaitUntil polls server state because
 * the app's reports arrive after the tap returns. Some tests hold or release the loyalty server's
 * syncs to control when updates land, and Visits takes geofence reports under the server's lock.
 */
using System.Linq;
using Xunit;

namespace Fenlenex.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Picking choice 1 in the city list must return to the main screen with that city's
        /// Delivery card. Some client on the server, not necessarily a single one, must then have
        /// DistrictId 2.
        /// </summary>
        [Fact]
        public void ChangingTheCityRegistersTheClientThereAndShowsThatCitysCards()
        {
            using var app = Guest.OnMainScreen();
            Steps.OpenSettings(app);
            app.Do("tap select_another_city_label");
            app.Do("tap action_button");
            app.Do("pick choice_list 1");
            app.Do("tap dialog_positive_button");
            app.WaitFor("activity MainScreenActivity");
            app.WaitFor("Delivery");
            Assert.Contains(app.Server.Clients, client => client.DistrictId == 2);
        }

        /// <summary>
        /// Choice 0 in both lists is the current setting, so confirming it keeps the settings
        /// screen open. The single client keeps district 1 and language 1. Offline, tapping the
        /// language label must show the connection message instead of the list.
        /// </summary>
        [Fact]
        public void PickingTheSameCityOrLanguageAgainChangesNothingAndOfflineNeitherOpens()
        {
            using var app = Guest.OnMainScreen();
            Steps.OpenSettings(app);
            app.Do("tap select_another_city_label");
            app.Do("pick choice_list 0");
            app.Do("tap dialog_positive_button");
            app.Do("tap change_language_label");
            app.Do("pick choice_list 0");
            app.Do("tap dialog_positive_button");
            app.Do("wait 1000");
            Assert.Contains("activity SettingsActivity \"Settings\"", app.Screen);
            var client = Assert.Single(app.Server.Clients);
            Assert.Equal(1, client.DistrictId);
            Assert.Equal(1, client.LanguageId);
            app.Do("online off");
            app.Do("tap change_language_label");
            app.WaitFor("An internet connection is needed to continue");
            Assert.DoesNotContain("choice_list", app.Screen);
        }

        /// <summary>
        /// The outage mode set on the loyalty server decides the reply to the language request. The
        /// html mode is treated as a network login page and gets the connection message; the other
        /// three modes all get the not-available message. The choice list never opens.
        /// </summary>
        [Theory]
        [InlineData("html", "An internet connection is needed to continue")]
        [InlineData("status", "Sorry, this is not available now")]
        [InlineData("error", "Sorry, this is not available now")]
        [InlineData("garbled", "Sorry, this is not available now")]
        public void AWiFiLoginPageIsToldApartFromAServerOutage(string outage, string message)
        {
            using var app = Guest.OnMainScreen();
            Steps.OpenSettings(app);
            app.Server.Loyalty.Outage = outage;
            app.Do("tap change_language_label");
            app.WaitFor(message);
            Assert.DoesNotContain("choice_list", app.Screen);
        }

        /// <summary>
        /// The server must record language 2 before settings is reopened from the home menu. The
        /// settings title is then expected in Russian.
        /// </summary>
        [Fact]
        public void ChangingTheLanguageShowsTheAppInIt()
        {
            using var app = Guest.OnMainScreen();
            Steps.OpenSettings(app);
            app.Do("tap change_language_label");
            app.Do("pick choice_list 1");
            app.Do("tap dialog_positive_button");
            app.WaitFor("activity MainScreenActivity");
            Steps.WaitUntil(app, () => Assert.Single(app.Server.Clients).LanguageId == 2);
            app.Do("menu home");
            app.Do("tap menu_settings");
            app.WaitFor("Настройки");
        }

        /// <summary>
        /// The incomplete email blocks saving: the fields are flagged and no answer reaches the
        /// server. After the email is corrected, the form saves. From answers_input[2] on, answer
        /// ids are one more than the input index; for example, answers_input[4] is answer 5.
        /// Confirming the date picker stores 1.1.1950, and the toggle stores "true" as answer 7.
        /// </summary>
        [Fact]
        public void TheProfileIsSavedOnlyWhenEveryAnswerIsCorrect()
        {
            using var app = Guest.OnMainScreen();
            Steps.OpenSettings(app);
            app.Do("tap profile_edit_personal_info_label");
            app.WaitFor("activity FormActivity");
            app.Do("type answers_input Anna");
            app.Do("tap answers_input[2]");
            app.Do("button positive");
            app.Do("type answers_input[3] +79161234567");
            app.Do("type answers_input[4] anna@");
            app.Do("pick spinner 1");
            app.Do("tap toggle_button");
            app.Do("tap navigation_button_single");
            app.WaitFor("Please check the highlighted fields");
            var client = Assert.Single(app.Server.Clients);
            Assert.Empty(client.Answers);
            app.Do("tap dialog_positive_button");
            app.Do("type answers_input[4] anna@example.com");
            // Syncs are held while saving, so the answers checked below must arrive through the
            // form submission itself rather than through a sync.
            app.Server.Loyalty.HoldSyncs = true;
            app.Do("tap navigation_button_single");
            app.WaitFor("activity MainScreenActivity");
            Steps.WaitUntil(app, () => client.Answer(5) == "anna@example.com");
            app.Server.Loyalty.HoldSyncs = false;
            Assert.Equal("Anna", client.Answer(1));
            Assert.Equal("1.1.1950", client.Answer(3));
            Assert.Equal("+79161234567", client.Answer(4));
            Assert.Equal("true", client.Answer(7));
        }

        /// <summary>
        /// The untick must reach the server. A restarted app must still show the box unchecked, and
        /// the server must not go back to true.
        /// </summary>
        [Fact]
        public void UntickingNotificationsTellsTheServerAndStaysUnticked()
        {
            using var first = Guest.OnMainScreen();
            Steps.OpenSettings(first);
            first.Do("tap subscribe_push_checkbox");
            var client = Assert.Single(first.Server.Clients);
            Steps.WaitUntil(first, () => !client.SubscriptionToPush);
            using var again = first.Restart();
            again.WaitFor("activity MainScreenActivity");
            Steps.OpenSettings(again);
            Assert.Contains("subscribe_push_checkbox unchecked", again.Screen);
            Assert.False(client.SubscriptionToPush);
        }

        /// <summary>
        /// A sync is started and held before the box is unticked, then released; waiting for 120
        /// points proves that sync finished. The box must still read unchecked afterwards. Once
        /// syncs are no longer held, the server must end with notifications off, so the earlier
        /// sync has not restored the old value.
        /// </summary>
        [Fact]
        public void ASyncUnderWayWhenNotificationsAreUntickedDoesNotTickThemAgain()
        {
            using var app = Guest.OnMainScreen();
            app.Server.Loyalty.HoldSyncs = true;
            app.SetPoints(120);
            app.Sync();
            Steps.OpenSettings(app);
            app.Do("tap subscribe_push_checkbox");
            app.Server.Loyalty.ReleaseSync();
            app.Do("back");
            app.WaitForPoints(120);
            Steps.OpenSettings(app);
            Assert.Contains("subscribe_push_checkbox unchecked", app.Screen);
            app.Server.Loyalty.HoldSyncs = false;
            app.WaitUntil(client => !client.SubscriptionToPush);
        }

        /// <summary>
        /// Granting permission must tick the box and disable it. A later zone entry adds no visit
        /// within a second, because the server has paused reports. Bringing the app back from the
        /// background then shows the nearby-shop message.
        /// </summary>
        [Fact]
        public void AllowingLocationRegistersTheZonesAndTheServerPausesFurtherReports()
        {
            using var app = Guest.OnMainScreen();
            Steps.OpenSettings(app);
            Assert.Contains("subscribe_to_geofence_checkbox unchecked", app.Screen);
            app.Do("tap subscribe_to_geofence_checkbox");
            app.WaitFor("permission prompt");
            app.Do("permission grant");
            Steps.WaitForScreen(app, "subscribe_to_geofence_checkbox checked disabled");
            // The phone stands inside zone z3: registering the zones reports it at once.
            Steps.WaitUntil(app, () => Visits(app).SequenceEqual(new[] { "z3" }));
            app.Do("geofence enter z1");
            app.Do("wait 1000");
            Assert.Equal(new[] { "z3" }, Visits(app));
            app.Do("back");
            app.Do("background");
            app.Do("foreground");
            app.WaitFor("Fenlenex on Tverskaya is 5 minutes away from you");
        }

        /// <summary>
        /// Choosing never must leave the box unticked and disabled, with no zone reported.
        /// </summary>
        [Fact]
        public void RefusingLocationForGoodLocksTheGeofencingBox()
        {
            using var app = Guest.OnMainScreen();
            Steps.OpenSettings(app);
            app.Do("tap subscribe_to_geofence_checkbox");
            app.WaitFor("permission prompt");
            app.Do("permission never");
            Steps.WaitForScreen(app, "subscribe_to_geofence_checkbox unchecked disabled");
            Assert.Empty(Visits(app));
        }

        /// <summary>
        /// Reads the reported zone ids under State.Lock and copies them with ToArray. The caller
        /// gets a stable snapshot even if the server adds visits afterwards.
        /// </summary>
        static string[] Visits(AppOnDevice app)
        {
            lock (app.Server.State.Lock)
            {
                return app.Server.State.GeofenceVisits.Select(visit => visit.ZoneId).ToArray();
            }
        }
    }
}
