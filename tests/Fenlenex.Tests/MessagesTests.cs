/*
 * Covers how server messages reach the guest: the device token upload, pushes received with the
 * app in the background, closed or in front, the message queue shown after a sync, and the on-disk
 * push cache. Points are changed on the server just before each push, so a screen showing them
 * proves the app fetched fresh data rather than showing what it had.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BackendLibrary.CacheFolder;
using TorriDor.ModelFolder.Internal;
using Xunit;

namespace Fenlenex.Tests
{
    public class MessagesTests
    {
        [Fact]
        public void TheDeviceTokenReachesTheServer()
        {
            using var app = Guest.OnMainScreen();
            var client = Assert.Single(app.Server.Clients);
            Steps.WaitUntil(app, () => !string.IsNullOrEmpty(client.DeviceToken));
        }

        [Fact]
        public void APushInTheBackgroundNotifiesAndItsTapOpensFreshData()
        {
            using var app = Guest.OnMainScreen();
            Assert.Single(app.Server.Clients).Points = 40;
            app.Do("background");
            app.Do("push {\"message\":\"Fresh croissants are in\"}");
            // The notification id may be negative, hence the -? in the pattern; the captured id is
            // what the notification command taps.
            var note = Regex.Match(app.Screen, @"notification (-?\d+): Fenlenex: Fresh croissants are in");
            Assert.True(note.Success, app.Screen);
            app.Do("notification " + note.Groups[1].Value);
            app.WaitFor("activity MainScreenActivity");
            Steps.WaitForScreen(app, "text_points \"40\"");
        }

        [Fact]
        public void ThePushOfAClosedAppStartsItAnewFromTheNotification()
        {
            using var app = Guest.OnMainScreen();
            app.Do("back");
            app.WaitFor("home screen");
            app.Do("push {\"message\":\"We miss you\"}");
            var note = Regex.Match(app.Screen, @"notification (-?\d+): Fenlenex: We miss you");
            Assert.True(note.Success, app.Screen);
            // The points change after the notification is posted but before it is tapped, so they
            // can only come from the launch that the tap starts.
            Assert.Single(app.Server.Clients).Points = 25;
            app.Do("notification " + note.Groups[1].Value);
            app.WaitFor("activity MainScreenActivity");
            Steps.WaitForScreen(app, "text_points \"25\"");
        }

        [Fact]
        public void APushWhileTheAppIsOpenRefreshesItWithoutANotification()
        {
            using var app = Guest.OnMainScreen();
            Assert.Single(app.Server.Clients).Points = 70;
            app.Do("push {\"message\":\"You got points\",\"type\":\"points\",\"push-id\":\"5\"}");
            Steps.WaitForScreen(app, "text_points \"70\"");
            // With the app in front, the push only refreshes the data and no notification line
            // appears.
            Assert.DoesNotContain("notification", app.Screen);
        }

        [Fact]
        public void ServerMessagesShowOneAfterAnotherAndDropOnesForCardsTheClientCannotOpen()
        {
            using var app = Guest.OnMainScreen();
            var client = Assert.Single(app.Server.Clients);
            lock (app.Server.State.Lock)
            {
                client.Outbox.Add(new Server.OutMessage { Type = "text-with-card", Text = "A card you do not have", CardId = 9999 });
                client.Outbox.Add(new Server.OutMessage { Type = "text-plain", Text = "Hello from Fenlenex" });
                client.Outbox.Add(new Server.OutMessage { Type = "text-with-card", Text = "Our autumn menu is here", CardId = 201 });
            }
            app.Do("background");
            app.Do("foreground");
            // The dropped first message never shows. The other two come one dialog at a time, and
            // OK on the card message opens that card.
            app.WaitFor("Hello from Fenlenex");
            Assert.DoesNotContain("Our autumn menu is here", app.Screen);
            app.Do("tap dialog_positive_button");
            app.WaitFor("Our autumn menu is here");
            Assert.DoesNotContain("A card you do not have", app.Screen);
            app.Do("tap dialog_positive_button");
            app.WaitFor("Pumpkin latte");
        }

        [Fact]
        public void MessageButtonsOpenTheLinkAndTheDialer()
        {
            using var app = Guest.OnMainScreen();
            var client = Assert.Single(app.Server.Clients);
            lock (app.Server.State.Lock)
            {
                client.Outbox.Add(new Server.OutMessage { Type = "text-with-url", Text = "Our new site", Url = "https://fenlenex.example/autumn", ButtonText = "Open the site" });
                client.Outbox.Add(new Server.OutMessage { Type = "text-with-phone-number", Text = "Call us to book", Phone = "+74951234567" });
            }
            app.Do("background");
            app.Do("foreground");
            // OK on the URL message opens its link. Back then shows the next message, whose OK
            // opens the dialer.
            app.WaitFor("Open the site");
            app.Do("tap dialog_positive_button");
            app.WaitFor("fenlenex.example/autumn");
            app.Do("back");
            app.WaitFor("Call us to book");
            app.Do("tap dialog_positive_button");
            Assert.Contains("com.android.dialer", app.Screen);
        }

        [Fact]
        public void PushCacheKeepsEachMessageOnceUntilItIsHandled()
        {
            var home = Environment.GetEnvironmentVariable("HOME");
            // HOME points at a fresh temporary directory so the cache starts empty. The finally
            // block restores it even when an assertion fails.
            Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory("fenlenex-home-").FullName);
            try
            {
                // Saving the same message twice keeps one copy, so these four saves leave two
                // entries: the plain one and the detailed one.
                PushCache.Save(new LpPushMessage("Fresh croissants"));
                PushCache.Save(new LpPushMessage("Fresh croissants"));
                PushCache.Save(new LpPushMessage("Fresh croissants", "points", 7, 3600, 201, null));
                PushCache.Save(new LpPushMessage("Fresh croissants", "points", 7, 3600, 201, null));
                var kept = PushCache.LoadAll();
                Assert.Equal(2, kept.Count);
                Assert.Equal(201, kept.Single(message => message.IsDetailed()).CardId);
                // Removing the plain message leaves only the detailed one, with push id 7.
                PushCache.Remove(kept.Single(message => !message.IsDetailed()));
                Assert.Equal(7, Assert.Single(PushCache.LoadAll()).PushId);
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
            }
        }
    }
}
