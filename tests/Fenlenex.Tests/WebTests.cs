/*
 * Checks where the app's links lead. A secured card opens its page with the client's token,
 * contact entries open the mail app and the browser, and a non-web link or a lost connection is
 * refused. Only the exact hosts of social networks count as social links. A quiz in the web view
 * closes either at its done address or on a page showing its completion text, and credits 15
 * points; a forbidden page just closes it.
 */
using System.Linq;
using Xunit;

namespace Fenlenex.Tests
{
    public class WebTests
    {
        /// <summary>
        /// Cards are found by their position on the main screen, so moving cards in the catalogue
        /// changes which card these indexes tap.
        /// </summary>
        const string QuizCard = "simpleCardContainer[5]";
        const string PersonalOffersCard = "simpleCardContainer[6]";

        [Fact]
        public void ASecuredLinkCardOpensThePageWithTheClientsToken()
        {
            using var app = Guest.OnMainScreen();
            app.Do("tap " + PersonalOffersCard);
            app.WaitFor("activity WebViewActivity");
            app.WaitFor("Your offers for this week");
            // The token the server issued for personal-offers must appear as the token query value
            // of the page address.
            var token = Assert.Single(app.Server.Clients).UrlTokens["personal-offers"];
            Assert.Contains("fenlenex.example/personal?token=" + token, app.Screen);
        }

        [Fact]
        public void ContactLinksOpenTheMailAppAndTheBrowser()
        {
            using var app = Guest.OnMainScreen();
            app.Do("menu home");
            app.Do("tap menu_info");
            app.Do("pick infoScreenSocialContainer 4");
            Assert.Contains("com.android.email opened", app.Screen);
            Assert.Contains("mailto:hello@fenlenex.example", app.Screen);
            app.Do("back");
            app.Do("pick infoScreenContactsContainer 1");
            Assert.Contains("com.android.browser opened", app.Screen);
            Assert.Contains("https://fenlenex.example/", app.Screen);
        }

        [Fact]
        public void ALinkThatIsNotWebIsRefusedAndNoLinkOpensOffline()
        {
            using var app = Guest.OnMainScreen();
            lock (app.Server.State.Lock)
            {
                Assert.Single(app.Server.Clients).Outbox.Add(new Server.OutMessage { Type = "text-with-url", Text = "Our menu as a file", Url = "ftp://fenlenex.example/menu.pdf" });
            }
            app.Do("background");
            app.Do("foreground");
            app.WaitFor("Our menu as a file");
            app.Do("tap dialog_positive_button");
            app.WaitFor("Sorry, this is not available now");
            // The refusal must not hand the link to an app outside.
            Assert.DoesNotContain("outside app", app.Screen);
            app.Do("tap dialog_positive_button");
            // With the connection off, the secured card is refused before any page opens, and the
            // guest stays on the main screen.
            app.Do("online off");
            app.Do("tap " + PersonalOffersCard);
            app.WaitFor("An internet connection is needed to continue");
            Assert.Contains("activity MainScreenActivity", app.Screen);
        }

        [Theory]
        [InlineData("https://www.facebook.com/fenlenexcoffee", true)]
        [InlineData("http://vk.com", true)]
        [InlineData("https://instagram.com/fenlenex.coffee", true)]
        [InlineData("https://m.facebook.com/fenlenexcoffee", false)]
        [InlineData("https://facebook.com.example/fenlenex", false)]
        [InlineData("ftp://vk.com/fenlenex_coffee", false)]
        public void OnlyTheSocialNetworksOwnAddressesOpenAsSocialLinks(string url, bool social)
        {
            // The host patterns are regular expressions with escaped dots. The bare host or www in
            // front passes over http or https, while another subdomain, a longer host ending or a
            // non-web scheme fails.
            Assert.Equal(social, BackendLibrary.LpBackend.IsCorrectWebLink(url, new[] { "facebook\\.com", "instagram\\.com", "vk\\.com", "twitter\\.com" }));
        }

        [Fact]
        public void FinishingTheQuizOnItsPageClosesItAndCreditsTheReward()
        {
            using var app = Guest.OnMainScreen();
            app.Do("tap " + QuizCard);
            app.WaitFor("Where does the arabica come from");
            app.Do("navigate webview https://fenlenex.example/quiz/done");
            app.WaitFor("activity MainScreenActivity");
            app.WaitFor("15 points are yours");
            // The reward must show in the app's balance and also be stored for the single client
            // on the server.
            Steps.WaitForScreen(app, "text_points \"15\"");
            Assert.Equal(15, Assert.Single(app.Server.Clients).Points);
        }

        [Fact]
        public void TheQuizAlsoEndsOnAPageShowingTheCompletionTextAndAForbiddenPageJustCloses()
        {
            using var app = Guest.OnMainScreen();
            // The pages are added after the app has started, since they are looked up only when
            // the web view navigates to them.
            app.Server.Catalogue.SitePages.Add(new Server.Seed.SeedSitePage { Url = "https://fenlenex.example/closed", Title = "403 Forbidden", Body = "<p>Forbidden</p>" });
            app.Server.Catalogue.SitePages.Add(new Server.Seed.SeedSitePage { Url = "https://fenlenex.example/results", Title = "Results", Body = "<p>Quiz complete: 3 of 3.</p>" });
            app.Do("tap " + QuizCard);
            app.WaitFor("Where does the arabica come from");
            app.Do("navigate webview https://fenlenex.example/closed");
            app.WaitFor("activity MainScreenActivity");
            // The 403 Forbidden page returns to the main screen with no points credited; only the
            // results page with its completion text credits 15.
            Assert.Equal(0, Assert.Single(app.Server.Clients).Points);
            app.Do("tap " + QuizCard);
            app.WaitFor("Where does the arabica come from");
            app.Do("navigate webview https://fenlenex.example/results");
            app.WaitFor("15 points are yours");
            Assert.Equal(15, Assert.Single(app.Server.Clients).Points);
        }
    }
}
