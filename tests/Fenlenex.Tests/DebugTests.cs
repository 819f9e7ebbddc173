/*
 * Tests of the debug screen, which syncs, sends logs, clears the cache and points the app at
 * another partner and server, plus a unit test of how a typed server URL becomes post and get
 * addresses. Each device test changes points on the fake server and then waits for the screen to
 * show them, which proves where the app is reading from.
 */
using System.Linq;
using Xunit;
using LpServer = BackendLibrary.Backend.ModelFolder.Server;

namespace Fenlenex.Tests
{
    public class DebugTests
    {
        /// <summary>
        /// Reaches the debug screen through the main menu, and both tests call it again after
        /// leaving it.
        /// </summary>
        internal static void OpenDebugScreen(AppOnDevice app)
        {
            app.Do("menu home");
            app.Do("tap menu_debug");
            app.WaitFor("activity DebugActivity");
        }

        [Fact]
        public void TheDebugScreenSyncsSendsTheLogsAndClearsTheCache()
        {
            using var app = Guest.OnMainScreen();
            var client = Assert.Single(app.Server.Clients);
            client.Points = 77;
            OpenDebugScreen(app);
            // The sync button pulls the 77 points set on the server, and the screen shows them
            // after going back.
            app.Do("tap do_sync_butt");
            app.Do("back");
            Steps.WaitForScreen(app, "text_points \"77\"");
            OpenDebugScreen(app);
            app.Do("tap send_logs_butt");
            // Waits for a log batch carrying this client's public id, since sending finishes after
            // the tap.
            Steps.WaitUntil(app, () => app.Server.LogBatches.Any(batch => batch.PublicId == client.PublicId), "the kept logs");
            app.Do("tap clear_cache_butt");
            // Clearing the cache makes the app start over, so the new registration gives a second
            // client on the server with 0 points.
            app.ChooseLanguageAndCity();
            Assert.Equal(2, app.Server.Clients.Count);
            Steps.WaitForScreen(app, "text_points \"0\"");
        }

        [Fact]
        public void TheDebugScreenPointsTheAppAtAnotherServer()
        {
            using var app = Guest.OnMainScreen();
            using var other = AppOnDevice.NewServer();
            OpenDebugScreen(app);
            app.Do("type debug_partner_id_input");
            // An empty partner id is refused, and Do returns the screen text that holds the
            // message.
            Assert.Contains("Invalid partner id", app.Do("tap change_persistence_fields_butt"));
            app.Do("type debug_partner_id_input " + app.Server.Catalogue.PartnerId);
            // The other server's base URL needs the /lp suffix to be used as the app's server
            // address.
            app.Do("type server_url_etxt " + other.BaseUrl + "/lp");
            app.Do("tap change_persistence_fields_butt");
            app.ChooseLanguageAndCity();
            // The new registration goes to the other server only, and the first server still has
            // its single client.
            Assert.Single(app.Server.Clients);
            var client = Assert.Single(other.Clients);
            Assert.Equal(1, client.DistrictId);
            client.Points = 55;
            // After a restart the app keeps the new server, because it shows the 55 points set
            // there.
            using var again = app.Restart();
            again.WaitFor("activity MainScreenActivity");
            Steps.WaitForScreen(again, "text_points \"55\"");
        }

        [Fact]
        public void ATypedServerUrlIsTakenAsItsPostOrPingAddress()
        {
            // A blank URL, and the release server's get address with a trailing slash, both give
            // back the same release server instance.
            Assert.Same(LpServer.RELEASE_SERVER, LpServer.GetServerByUrl(" "));
            Assert.Same(LpServer.RELEASE_SERVER, LpServer.GetServerByUrl(LpServer.RELEASE_SERVER.UrlGet + "/"));
            // A typed URL is trimmed; when it ends in /ping, that part is dropped for posting and
            // kept for pinging.
            var typed = LpServer.GetServerByUrl(" http://partner.example:8080/lp/ping ");
            Assert.Equal("http://partner.example:8080/lp", typed.UrlPost);
            Assert.Equal("http://partner.example:8080/lp/ping", typed.UrlGet);
            // Without /ping, a trailing slash is dropped and the result is used for posting.
            Assert.Equal("http://partner.example:8080/lp", LpServer.GetServerByUrl("http://partner.example:8080/lp/").UrlPost);
        }
    }
}
