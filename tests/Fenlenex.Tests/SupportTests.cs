/*
 * End-to-end tests drive the app on a device through text commands, then check the screen text and
 * what the test server records. They cover the support screen's call and mail links, error logs
 * mailed only in encrypted form, and delivery of logged errors and crashes to the log server as
 * batches keyed by the client's public ID. A shared helper queues a server message with a non-web
 * link, so the app refuses it and logs an error that later checks search for.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using BackendLibrary.Backend.Utils;
using Xunit;

namespace Fenlenex.Tests
{
    public class SupportTests
    {
        /// <summary>
        /// The ftp scheme is what gets the link refused, and the logged error contains it, so it
        /// serves as a marker.
        /// </summary>
        const string RefusedLink = "ftp://fenlenex.example/menu.pdf";

        [Fact]
        public void SupportOffersACallAndAMailNamingTheClient()
        {
            using var app = Guest.OnMainScreen();
            var publicId = Assert.Single(app.Server.Clients).PublicId;
            app.Do("menu home");
            app.Do("tap menu_techsupport");
            app.WaitFor("activity TechSupportActivity");
            Assert.Contains("your ID " + publicId, app.Screen);
            app.Do("tap call_tech_support");
            app.Do("tap dialog_positive_button");
            Assert.Contains("com.android.dialer opened", app.Screen);
            Assert.Contains("tel:+78005550123", app.Screen);
            app.Do("back");
            app.Do("tap write_to_support_button");
            Assert.Contains("mailto:support@mail.example", app.Screen);
            // Only the subject's prefix is checked: the public ID, then "-1-", then more text.
            Assert.Contains("SUBJECT=Support " + publicId + "-1-", app.Screen);
        }

        [Fact]
        public void ErrorLogsGoByMailOnlyEncrypted()
        {
            using var app = Guest.OnMainScreen();
            LogAnError(app);
            app.Do("menu home");
            app.Do("tap menu_techsupport");
            app.Do("tap send_logs_button");
            Assert.Contains("mailto:crash-logs@mail.example", app.Screen);
            // Captures the single non-blank token between the body's fixed phrases, which is the
            // encrypted log.
            var body = Regex.Match(app.Screen, @"find the problem\n\n(\S+)\n\nThe logs help").Groups[1].Value;
            // The plain link must not appear on screen but must appear once the body is decrypted.
            Assert.DoesNotContain(RefusedLink, app.Screen);
            Assert.Contains(RefusedLink, Crypto.LpDecryptString(body));
        }

        [Fact]
        public void AnErrorReachesTheLogServerAtTheNextUpdate()
        {
            // The phone is in a zone on summer time now; the batch carries the phone's local time.
            var zone = new[] { "Europe/London", "Australia/Sydney" }.Select(TimeZoneInfo.FindSystemTimeZoneById).First(z => z.IsDaylightSavingTime(DateTime.UtcNow));
            // The previous TZ is saved so the finally block can restore it even when an assertion
            // fails.
            var phoneZone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", zone.Id);
            try
            {
                using var app = Guest.OnMainScreen();
                var publicId = Assert.Single(app.Server.Clients).PublicId;
                LogAnError(app);
                // Moving to the card validation screen and pressing its button is expected to
                // trigger the upload.
                app.Do("pick carousel 2");
                app.WaitFor("activity SpecialCardValidationActivity");
                app.Do("tap navigation_button_single");
                Steps.WaitUntil(app, () => app.Server.LogBatches.Any(batch => batch.PublicId == publicId
                    && batch.Logs.Any(log => log.Level == "error" && log.Text.Contains(RefusedLink))));
                // Local time is UTC plus the zone offset; for example, Sydney in summer adds
                // 39,600,000 ms.
                var localNow = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + (long)zone.GetUtcOffset(DateTime.UtcNow).TotalMilliseconds;
                var sent = app.Server.LogBatches.Last(batch => batch.PublicId == publicId);
                // The batch time must fall 0 to 1,200,000 ms (20 minutes) before local now, so a
                // UTC stamp would be off by the offset and fail.
                Assert.InRange(localNow - sent.ClientTimestamp, 0, 20 * 60 * 1000);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", phoneZone);
            }
        }

        [Fact]
        public void ACrashEndsTheAppAndTheNextLaunchSendsItToTheLogServer()
        {
            using var app = Guest.OnMainScreen();
            var publicId = Assert.Single(app.Server.Clients).PublicId;
            // A push-id of "next" is no number, so parsing it throws the FormatException that ends
            // the app.
            Assert.Contains("crash: System.FormatException", app.Crash("push {\"message\":\"You got points\",\"type\":\"points\",\"push-id\":\"next\"}"));
            using var again = app.Restart();
            Steps.WaitUntil(again, () => app.Server.LogBatches.Any(batch => batch.PublicId == publicId
                && batch.Logs.Any(log => log.Level == "error" && log.Text.Contains("System.FormatException: The input string 'next' was not in a correct format"))));
        }

        /// <summary>A message whose link is no web link: the app refuses it and logs an error.</summary>
        static void LogAnError(AppOnDevice app)
        {
            lock (app.Server.State.Lock)
            {
                // The outbox is changed only while holding the server state's lock.
                Assert.Single(app.Server.Clients).Outbox.Add(new Server.OutMessage { Type = "text-with-url", Text = "Our menu as a file", Url = RefusedLink });
            }
            // Going to the background and back is what brings the queued message on screen.
            app.Do("background");
            app.Do("foreground");
            app.WaitFor("Our menu as a file");
            // Accepting the link leads to the refusal dialog, and the second tap closes it.
            app.Do("tap dialog_positive_button");
            app.WaitFor("Sorry, this is not available now");
            app.Do("tap dialog_positive_button");
        }
    }
}
