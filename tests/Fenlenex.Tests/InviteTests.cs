/*
 * Drives the app through its promo-code and invite-a-friend screens. Each test checks what the
 * screen shows and what the in-process server recorded for the guest. Every test but the last
 * starts from Guest.OnMainScreen and reads the server's client through Client(), so each expects
 * exactly one registered client. The last test calls the engine's promo-code check directly, with
 * no device.
 */
using System.Linq;
using Xunit;

namespace Fenlenex.Tests
{
    public class InviteTests
    {
        /// <summary>
        /// Opens the entry dialog from the card, where the first dialog's OK leads to the text
        /// field. Both steps are asserted so that a later failure points at the right screen.
        /// </summary>
        static void OpenPromoCodeEntry(AppOnDevice app)
        {
            app.TapCard("Have a promo code?");
            Assert.Contains("Enter your promo code", app.Screen);
            app.Do("tap dialog_positive_button");
            Assert.Contains("EditText#input_message", app.Screen);
        }

        [Fact]
        public void APromoCodeIsCheckedByTheServerAndGivesItsPoints()
        {
            using var app = Guest.OnMainScreen();
            OpenPromoCodeEntry(app);
            app.Do("type input_message 12ab");
            app.Do("tap dialog_positive_button");
            // A malformed code gets Wrong code at once, with no WaitFor, and the server's
            // UsedPromoCode stays 0.
            Assert.Contains("Wrong code", app.Screen);
            Assert.Equal(0, app.Client().UsedPromoCode);
            app.Do("tap dialog_positive_button");
            // Both codes are well formed, so the app waits for the server's answer. Once that
            // answer is dismissed, the entry field may or may not still be open, which is why the
            // check below reopens it.
            foreach (var (code, answer) in new[] { ("999999", "There is no such promo code"), ("111111", "This promo code has expired") })
            {
                app.Do("type input_message " + code);
                app.Do("tap dialog_positive_button");
                app.WaitFor(answer);
                app.Do("tap dialog_positive_button");
                if (!app.Screen.Contains("EditText#input_message"))
                {
                    OpenPromoCodeEntry(app);
                }
            }
            app.Do("type input_message 555555");
            app.Do("tap dialog_positive_button");
            // The code 555555 is accepted: the toolbar reaches 50 and the server records it as the
            // client's used code.
            app.WaitForPoints(50);
            Assert.Equal(555555, app.Client().UsedPromoCode);
        }

        [Fact]
        public void InviteAFriendShowsTheGuestsOwnCodeAndItsQr()
        {
            using var app = Guest.OnMainScreen();
            app.TapCard("Invite a friend");
            Assert.Contains("activity InviteFriendDescriptionActivity", app.Screen);
            Assert.Contains("Give your friend 50 points", app.Screen);
            Assert.Contains("You get 100 points after your friend's first purchase", app.Screen);
            app.Do("tap inviteFriendFirstScreenButton");
            Assert.Contains("activity InviteFriendPromoCodeActivity", app.Screen);
            var code = app.Client().InviteCode.Code;
            Assert.Contains("TextView#promo_code \"" + code + "\"", app.Screen);
            // The QR encodes the app link with the guest's own code. The trailing newline makes
            // the link end right after the code.
            Assert.Matches("ImageView#qr_code image=bitmap \\d+x\\d+ qr=https://fenlenex.example/app\\?code=" + code + "\n", app.Screen);
        }

        [Fact]
        public void TheInviteGoesBySmsWithTheGuestsCode()
        {
            using var app = Guest.OnMainScreen();
            app.TapCard("Invite a friend");
            app.Do("tap inviteFriendFirstScreenButton");
            var sms = app.Do("tap button_social_network[4]");
            Assert.Contains("outside app com.android.mms opened", sms);
            Assert.Contains("sms_body=Get 50 points at Fenlenex Coffee House with my code " + app.Client().InviteCode.Code, sms);
        }

        [Fact]
        public void TheInviteIsPostedOnVkOnceTheGuestSignsIn()
        {
            using var app = Guest.OnMainScreen();
            app.TapCard("Invite a friend");
            app.Do("tap inviteFriendFirstScreenButton");
            app.Do("tap button_social_network[0]");
            Assert.Contains("activity WebViewActivity", app.Screen);
            app.Do("pick webview 0");
            // The web view has exactly one message field, and its draft already holds the guest's
            // invite code.
            Assert.Single(app.Screen.Split('\n'), line => line.Contains("#message_social_input"));
            var code = app.Client().InviteCode.Code;
            Assert.Contains("Enter my code " + code, app.Screen);
            app.Do("tap dialog_positive_button");
            app.WaitFor("The message is posted");
            // The post reaches the server's Social record keyed by network. After a sync, the
            // server also lists it among the client's posts.
            var post = Assert.Single(app.Server.Social.WallPosts);
            Assert.Equal("vk", post.Key);
            Assert.Contains("Enter my code " + code, post.Value);
            app.Sync();
            app.WaitUntil(client => client.Posts.Count > 0);
            Assert.Equal("vk", Assert.Single(app.Client().Posts).Network);
        }

        [Fact]
        public void APromoCodeIsUpToNineDigits()
        {
            var codes = new[] { " 555555 ", "123456789", "1234567890", "12ab", "", null };
            // Surrounding spaces are accepted and nine digits pass, but ten do not; letters, empty
            // and null fail.
            Assert.Equal(new[] { true, true, false, false, false, false }, codes.Select(BackendLibrary.Backend.EngineFolder.Engine.IsCorrectPromoCode));
        }
    }
}
