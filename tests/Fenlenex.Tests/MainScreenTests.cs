using System.Linq;
using Xunit;

namespace Fenlenex.Tests
{
    /// <summary>The first launch up to a main screen a guest can use: the location prompt answered, the hints read.</summary>
    internal static class Guest
    {
        /// <summary>
        /// A test that must set up the server before the app first reaches it passes one from
        /// AppOnDevice.NewServer; otherwise the app starts and later stops a server of its own.
        /// </summary>
        public static AppOnDevice OnMainScreen(Server.Host server = null)
        {
            var app = AppOnDevice.FirstLaunch(server);
            // The location permission prompt comes after the city choice and is refused here.
            app.WaitFor("permission prompt");
            app.Do("permission deny");
            app.ReadHints();
            return app;
        }

        /// <summary>
        /// Taps while either the hint container or the presents_free_space overlay is on screen,
        /// checking each new screen again, so a hint that opens another after it is read through
        /// too; a screen with neither returns at once.
        /// </summary>
        public static void ReadHints(this AppOnDevice app)
        {
            while (app.Screen.Contains("#hint_container") || app.Screen.Contains("#presents_free_space"))
            {
                // When both are shown, hint_container is tapped first.
                app.Do(app.Screen.Contains("#hint_container") ? "tap hint_container" : "tap presents_free_space");
            }
        }

        /// <summary>Redeems the croissant for its points from its card: the code shown, then scanned.</summary>
        public static void RedeemCroissant(this AppOnDevice app)
        {
            app.TapCard("Croissant for 50 points");
            app.ReadHints();
            // After the card's single button come the redeem button and its confirmation, which
            // show the code, then actionButton and a second confirmation, which stand for the
            // scan.
            app.Do("tap navigation_button_single");
            app.Do("tap redeem_now_button");
            app.Do("tap dialog_positive_button");
            app.Do("tap actionButton");
            app.Do("tap dialog_positive_button");
        }

        /// <summary>
        /// Assert.Single fails the test unless the server holds exactly one client, so every helper
        /// built on this expects the guest to be registered once; after a model wipe there are two.
        /// </summary>
        public static Server.Client Client(this AppOnDevice app) => Assert.Single(app.Server.Clients);

        /// <summary>
        /// Writes the points straight into the server's record of the client; the app shows them
        /// only after it syncs.
        /// </summary>
        public static void SetPoints(this AppOnDevice app, int points)
        {
            lock (app.Server.State.Lock)
            {
                app.Client().Points = points;
            }
        }

        /// <summary>The server gives the guest these points, and the app shows them after a sync.</summary>
        public static void GivePoints(this AppOnDevice app, int points)
        {
            app.SetPoints(points);
            app.Sync();
            app.WaitForPoints(points);
        }

        /// <summary>Waits until the toolbar shows these points (waitfor cannot name the quoted field).</summary>
        public static void WaitForPoints(this AppOnDevice app, int points)
        {
            // Polls up to 150 times with a 200 ms device wait each, about 30 seconds, and stops as
            // soon as the toolbar text matches exactly; the body is empty because the condition
            // runs both the wait and the check.
            for (var i = 0; i < 150 && !app.Do("wait 200").Contains("TextView#text_points \"" + points + "\""); i++)
            {
            }
            // If the points never appeared, this fails the test with the last screen in its
            // message.
            Assert.Contains("TextView#text_points \"" + points + "\"", app.Screen);
        }

        /// <summary>Waits until the server's state (read under its lock) shows what the app sent.</summary>
        public static void WaitUntil(this AppOnDevice app, System.Func<Server.Client, bool> sent)
        {
            // The same 150 × 200 ms bound; the predicate runs under the lock, but the device wait
            // runs outside it, so the lock is not held while the app talks to the server.
            for (var i = 0; i < 150; i++)
            {
                lock (app.Server.State.Lock)
                {
                    if (sent(app.Client()))
                    {
                        return;
                    }
                }
                app.Do("wait 200");
            }
            Assert.Fail("the server did not get it");
        }

        /// <summary>Answers OK to each of these messages, in whatever order they come.</summary>
        public static void Acknowledge(this AppOnDevice app, params string[] messages)
        {
            // Each message is taken off the list once its dialog is confirmed. If both A and B are
            // given and B shows first, B is tapped, then the loop waits until A appears; taps and
            // waits share the 150 rounds.
            var left = messages.ToList();
            for (var i = 0; i < 150 && left.Count > 0; i++)
            {
                var shown = left.FirstOrDefault(message => app.Screen.Contains(message));
                if (shown == null)
                {
                    app.Do("wait 200");
                    continue;
                }
                app.Do("tap dialog_positive_button");
                left.Remove(shown);
            }
            // The failure names the messages never shown and adds the last screen.
            Assert.True(left.Count == 0, "not shown: " + string.Join(", ", left) + "\n" + app.Screen);
        }

        /// <summary>Taps the More button of the section with this title.</summary>
        public static void TapMore(this AppOnDevice app, string section)
        {
            var lines = app.Do("screen").Split('\n');
            // The screen dump is read line by line; the More button must be on the line right
            // after the section's title.
            var header = System.Array.FindIndex(lines, line => line.Contains("#sectionHeaderTitle \"" + section + "\""));
            Assert.True(header >= 0 && lines[header + 1].Contains("#sectionHeaderShowMoreButton"), "no More button for " + section);
            // The index counts the More buttons above this header: for the third section that has
            // one, the command is "tap sectionHeaderShowMoreButton[2]".
            var index = lines.Take(header).Count(line => line.Contains("#sectionHeaderShowMoreButton"));
            app.Do("tap sectionHeaderShowMoreButton[" + index + "]");
        }

        /// <summary>Home key and back: the app syncs when it comes to the front again.</summary>
        public static void Sync(this AppOnDevice app)
        {
            // A sync may still be running when foreground returns, so callers poll for its result
            // afterwards.
            app.Do("background");
            app.Do("foreground");
        }
    }

    /// <summary>
    /// Each test disposes its app with using: the device is killed at once and, when the app
    /// started its own server, that server is stopped.
    /// </summary>
    public class MainScreenTests
    {
        [Fact]
        public void TheMainScreenShowsTheSectionsTheirCardsAndThePoints()
        {
            using var app = Guest.OnMainScreen();
            var screen = app.Do("screen");
            Assert.Contains("TextView#text_points \"0\"", screen);
            // The sections must appear in this order: each title's first index is taken and the
            // list must equal its sorted copy, so indexes 10, 40, 25 would fail; a missing title
            // gives -1 and fails the check above.
            var order = new[] { "\"My cards\"", "\"Bonus card\"", "\"Rewards\"", "\"Welcome cappuccino\"", "\"News and offers\"", "\"Services\"" }
                .Select(text => screen.IndexOf(text)).ToList();
            Assert.DoesNotContain(-1, order);
            Assert.Equal(order.OrderBy(i => i), order);
            Assert.DoesNotContain("Cinnamon bun", screen);
        }

        [Fact]
        public void ASyncBringsTheServersPointsAndItsNewChangedAndWithdrawnCards()
        {
            using var app = Guest.OnMainScreen();
            lock (app.Server.State.Lock)
            {
                app.Client().Points = 120;
                app.Client().Unlocked.Add(106);
                // Card 201 gets a new title with '&', '>' and '₽' and a higher version, and card
                // 202 leaves the catalogue, all in one locked step before the sync.
                app.Server.Catalogue.Card(201).Title = "Winter menu: tea & cake -> 250 ₽";
                app.Server.Catalogue.Card(201).Version++;
                app.Server.Catalogue.Cards.Remove(app.Server.Catalogue.Card(202));
            }
            app.Sync();
            app.WaitFor("Gift cookie");
            app.WaitForPoints(120);
            // The new title is shown as it was set, the old title is gone and the withdrawn card's
            // title is gone too.
            Assert.Contains("\"Winter menu: tea & cake -> 250 ₽\"", app.Screen);
            Assert.DoesNotContain("Autumn menu", app.Screen);
            Assert.DoesNotContain("Breakfast until 11:00", app.Screen);
        }

        [Fact]
        public void AServerWipeOfTheModelAsksForARestartAndStartsOverAsAFirstLaunch()
        {
            using var app = Guest.OnMainScreen();
            lock (app.Server.State.Lock)
            {
                app.Client().Points = 120;
                // The wipe is set together with points, which the app must not keep: after the
                // restart the first hint is back and the toolbar shows 0.
                app.Client().Wipes.Add("wipe-model");
            }
            app.Sync();
            app.WaitFor("Please restart the app");
            app.Do("tap dialog_positive_button");
            app.WaitFor("Show your bonus card with every purchase");
            app.WaitForPoints(0);
            // The app registered again as a new client, so the server now has two and Client()
            // would fail.
            Assert.Equal(2, app.Server.Clients.Count);
        }

        [Fact]
        public void OnlyANewerBuildInTheStoreIsOfferedAndItsOkOpensTheStore()
        {
            using var app = Guest.OnMainScreen();
            lock (app.Server.State.Lock)
            {
                app.Client().Points = 120;
                // The first release set here must not be offered; the higher build set below must
                // be.
                app.Server.Catalogue.Release = new Server.Seed.SeedRelease { Version = "2.2", Build = 8357, Url = "market://details?id=com.syvetor.partner.fenlenex" };
            }
            app.Sync();
            app.WaitForPoints(120);
            Assert.DoesNotContain("A new version of the app is available", app.Do("wait 500"));
            app.Server.Catalogue.Release.Build = 8400;
            app.Sync();
            app.WaitFor("A new version of the app is available");
            // The dialog's OK opens the release's store link, seen in the intent the device
            // prints.
            Assert.Contains("dat=market://details?id=com.syvetor.partner.fenlenex", app.Do("tap dialog_positive_button"));
        }

        [Fact]
        public void MoreShowsTheWholeSection()
        {
            using var app = Guest.OnMainScreen();
            // The card is missing from the main screen's Services section and is only reached
            // through its More page.
            Assert.DoesNotContain("Join our team", app.Do("screen"));
            app.TapMore("Services");
            Assert.Contains("activity FullSectionActivity", app.Screen);
            Assert.Contains("\"Services\"", app.Screen);
            // Cards on the full section page are in the sectionCardsContainerRoot list.
            app.TapCard("Join our team", "sectionCardsContainerRoot");
            app.WaitFor("activity NativeFormActivity");
        }

        [Fact]
        public void AnOfferShowsItsDetailsAndItsButtonCallsOrOpensThePage()
        {
            using var app = Guest.OnMainScreen();
            app.TapCard("Breakfast until 11:00");
            Assert.Contains("Every weekday until 11:00.", app.Screen);
            // The offer's button dials the partner's phone; two backs leave the dialer and the
            // offer for the main screen.
            Assert.Contains("dat=tel:+74951234567", app.Do("tap navigation_button_single"));
            app.Do("back");
            app.Do("back");
            app.TapCard("Autumn menu");
            app.Do("tap navigation_button_single");
            Assert.Contains("activity WebViewActivity", app.Screen);
            // The second offer's button opens a web page instead, whose text is awaited.
            app.WaitFor("Pumpkin latte 260");
        }

        [Fact]
        public void ACallCardWithSeveralNumbersLetsTheGuestChooseOne()
        {
            using var app = Guest.OnMainScreen();
            app.TapMore("Services");
            app.TapCard("Call a coffee house", "sectionCardsContainerRoot");
            Assert.Contains("activity MultiBrandListActivity", app.Screen);
            Assert.Contains("\"Pyatnitskaya\"", app.Screen);
            // Item 1 of the list dials that coffee house's number.
            Assert.Contains("act=android.intent.action.DIAL dat=tel:+74951234562", app.Do("pick multi_brand_list_container 1"));
        }

        [Fact]
        public void TheHintsComeOneAtATimeAndOnlyOnce()
        {
            // Starts without Guest.OnMainScreen, so the hints are still there to check.
            using var app = AppOnDevice.FirstLaunch();
            app.WaitFor("permission prompt");
            app.Do("permission deny");
            // Only one hint is on screen at a time.
            Assert.Single(app.Screen.Split('\n'), line => line.Contains("#hint_container"));
            Assert.Contains("Show your bonus card with every purchase", app.Screen);
            app.Do("tap hint_container");
            Assert.Contains("Your welcome cappuccino is waiting for you", app.Screen);
            app.Do("tap hint_container");
            Assert.DoesNotContain("#hint_container", app.Screen);
            // Restart quits this app and starts a new one on the same data folder and server, so
            // the hints already read must stay gone.
            using var again = app.Restart();
            again.WaitFor("activity MainScreenActivity");
            // Waiting for a card first ensures the main screen is filled before the check, which
            // then allows 500 ms more for a hint to appear.
            again.WaitFor("Welcome cappuccino");
            Assert.DoesNotContain("#hint_container", again.Do("wait 500"));
        }

        [Fact]
        public void AboutUsShowsThePartnerAndItsLinksNeedTheInternet()
        {
            using var app = Guest.OnMainScreen();
            // About us is opened from the menu behind the up button.
            app.Do("up");
            app.Do("tap menu_info");
            Assert.Contains("activity InfoScreenActivity", app.Screen);
            Assert.Contains("Fenlenex Coffee House roasts its own beans", app.Screen);
            Assert.Contains("\"Fenlenex on VK\"", app.Screen);
            Assert.Contains("dat=tel:+74951234567", app.Do("pick infoScreenContactsContainer 0"));
            app.Do("back");
            // Offline, the web link is refused with a dialog and no browser intent is printed;
            // once online again the same item opens the page.
            app.Do("online off");
            app.Do("pick infoScreenContactsContainer 1");
            Assert.Contains("An internet connection is needed to continue", app.Screen);
            Assert.DoesNotContain("com.android.browser", app.Screen);
            app.Do("tap dialog_positive_button");
            app.Do("online on");
            Assert.Contains("dat=https://fenlenex.example/", app.Do("pick infoScreenContactsContainer 1"));
        }
    }
}
