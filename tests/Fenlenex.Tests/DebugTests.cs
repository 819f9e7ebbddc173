using Xunit;

namespace Fenlenex.Tests
{
    public class DebugTests
    {
        static void OpenDebugScreen(AppOnDevice app)
        {
            app.Do("menu home");
            app.Do("tap menu_debug");
            app.WaitFor("activity DebugActivity");
        }

        [Fact]
        public void TheDebugScreenSyncsAndClearsTheCache()
        {
            using var app = Steps.ReadyOnMainScreen();
            Assert.Single(app.Server.Clients).Points = 77;
            OpenDebugScreen(app);
            app.Do("tap do_sync_butt");
            app.Do("back");
            Steps.WaitForScreen(app, "text_points \"77\"");
            OpenDebugScreen(app);
            app.Do("tap clear_cache_butt");
            app.Do("wait 4000");
            Assert.True(false, app.Screen);
        }

        [Fact]
        public void TheDebugScreenPointsTheAppAtAnotherServer()
        {
            using var app = Steps.ReadyOnMainScreen();
            using var other = Steps.NewServer();
            OpenDebugScreen(app);
            app.Do("type server_url_etxt " + other.BaseUrl + "/lp");
            app.Do("tap change_persistence_fields_butt");
            app.WaitFor("Choose your language");
            Assert.Single(app.Server.Clients);
            app.Do("pick choice_list 0");
            app.Do("tap dialog_positive_button");
            Steps.WaitUntil(app, () => other.Clients.Count == 1, "a client on the other server");
        }
    }
}
