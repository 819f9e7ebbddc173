/*
 * Checks the social-network cards: opening one shows a web page, and points are credited only when
 * the server knows the test person as a member of the named group or page. SetMember sets that
 * membership; without it, returning from the page gives nothing. A credit shows a thank-you
 * message and a points dialog, records a Like with the card id and network, and removes the card
 * from the list.
 */
using Xunit;

namespace Fenlenex.Tests
{
    public class SocialTests
    {
        /// <summary>
        /// Identity of the test person, which SetMember makes a member on each network.
        /// </summary>
        const string Person = "anna.petrova@mail.example";

        /// <summary>
        /// Opens a card from the friends section and requires the web view to be on screen straight
        /// away.
        /// </summary>
        static void OpenSocialCard(AppOnDevice app, string title)
        {
            app.TapMore("Friends and social networks");
            app.TapCard(title, "sectionCardsContainerRoot");
            Assert.Contains("activity WebViewActivity", app.Screen);
        }

        /// <summary>
        /// Membership is set before the card opens, so returning from the group page triggers the
        /// check and the reward. The points dialog is dismissed before the balance is awaited, and
        /// the card must be gone afterwards.
        /// </summary>
        [Fact]
        public void JoiningTheVkGroupIsCheckedWithVkAndRewarded()
        {
            using var app = Guest.OnMainScreen();
            app.Server.SetMember("vk", Person, "fenlenex_coffee");
            OpenSocialCard(app, "Join us on VK: 20 points");
            Assert.Contains("VK: allow the application to use your profile?", app.Screen);
            app.Do("pick webview 0");
            app.WaitFor("vk.com/fenlenex_coffee");
            app.Do("back");
            app.WaitFor("Thank you for joining us on VK! 20 points are yours.");
            app.WaitUntil(client => client.Likes.Count > 0);
            Assert.Equal((402, "vkontakte"), (app.Client().Likes[0].CardId, app.Client().Likes[0].Network));
            app.WaitFor("tvMessage");
            Assert.Contains("TextView#points \"+20 points\"", app.Screen);
            app.Do("tap dialog_positive_button");
            app.Do("back");
            app.WaitForPoints(20);
            Assert.DoesNotContain("Join us on VK", app.Do("screen"));
        }

        /// <summary>
        /// With no membership set, returning from the page and syncing must leave points at 0, show
        /// no thanks and record no like.
        /// </summary>
        [Fact]
        public void LeavingTheVkGroupPageWithoutJoiningGivesNothing()
        {
            using var app = Guest.OnMainScreen();
            OpenSocialCard(app, "Join us on VK: 20 points");
            app.Do("pick webview 0");
            app.WaitFor("vk.com/fenlenex_coffee");
            app.Do("back");
            app.Sync();
            app.WaitForPoints(0);
            Assert.DoesNotContain("Thank you for joining us", app.Do("wait 1000"));
            Assert.Empty(app.Client().Likes);
        }

        /// <summary>
        /// Same flow as the VK test, checked against the Instagram membership key and expected
        /// under its own card id.
        /// </summary>
        [Fact]
        public void FollowingOnInstagramIsCheckedWithInstagramAndRewarded()
        {
            using var app = Guest.OnMainScreen();
            app.Server.SetMember("ig", Person, "1784123456");
            OpenSocialCard(app, "Follow us on Instagram: 20 points");
            Assert.Contains("allow the application to use your profile?", app.Screen);
            app.Do("pick webview 0");
            app.WaitFor("www.instagram.com/fenlenex.coffee");
            app.Do("back");
            app.WaitFor("Thank you for following us! 20 points are yours.");
            app.WaitUntil(client => client.Likes.Count > 0);
            Assert.Equal(403, app.Client().Likes[0].CardId);
        }

        /// <summary>
        /// Offline, the card only shows the connection dialog and no web view opens. Online, no
        /// points message may appear until the review link is picked. Two dialogs are then
        /// dismissed in turn, and 30 points must arrive.
        /// </summary>
        [Fact]
        public void AReviewLeftOnTheTripadvisorCardsPageIsCreditedAndThePageOpensOnlyOnline()
        {
            using var app = Guest.OnMainScreen();
            app.TapMore("Friends and social networks");
            app.Do("online off");
            app.TapCard("Review us on Tripadvisor: 30 points", "sectionCardsContainerRoot");
            Assert.Contains("An internet connection is needed to continue", app.Screen);
            Assert.DoesNotContain("WebViewActivity", app.Screen);
            app.Do("tap dialog_positive_button");
            app.Do("online on");
            app.TapCard("Review us on Tripadvisor: 30 points", "sectionCardsContainerRoot");
            app.WaitFor("Rate your visit to Fenlenex Coffee House.");
            Assert.DoesNotContain("tvMessage", app.Do("wait 1000"));
            app.Do("pick webview 0");
            app.WaitFor("Thank you for your review! 30 points are yours.");
            app.Do("tap dialog_positive_button");
            app.WaitFor("+30 points");
            Assert.Equal((404, "tripadvisor"), (app.Client().Likes[0].CardId, app.Client().Likes[0].Network));
            app.Do("tap dialog_positive_button");
            app.Do("back");
            app.WaitForPoints(30);
        }

        /// <summary>
        /// The Facebook card opens its own like screen instead of a web view. A first tap without
        /// membership stays there with no thanks. After SetMember, a second tap shows the thanks
        /// toast and the points dialog, and exactly one facebook like is stored.
        /// </summary>
        [Fact]
        public void ALikeOfTheFacebookPageIsThankedAndTheCardLeaves()
        {
            using var app = Guest.OnMainScreen();
            app.TapCard("Like us on Facebook: 20 points");
            Assert.Contains("activity LikeFacebookActivity", app.Screen);
            Assert.Contains("[Like https://www.facebook.com/fenlenexcoffee]", app.Screen);
            app.Do("tap like_view");
            Assert.Contains("activity LikeFacebookActivity", app.Screen);
            Assert.DoesNotContain("Thank you for joining us on Facebook", app.Screen);
            app.Server.SetMember("fb", Person, "fenlenexcoffee");
            app.Do("tap like_view");
            Assert.Contains("toast \"Thank you for joining us on Facebook! 20 points are yours.\"", app.Screen);
            app.WaitFor("tvMessage");
            Assert.Contains("TextView#points \"+20 points\"", app.Screen);
            app.Do("tap dialog_positive_button");
            app.Do("back");
            app.WaitForPoints(20);
            Assert.DoesNotContain("Like us on Facebook", app.Screen);
            Assert.Equal("facebook", Assert.Single(app.Client().Likes).Network);
        }
    }
}
