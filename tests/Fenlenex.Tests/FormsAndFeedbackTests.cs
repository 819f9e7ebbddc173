/*
 * Tests of the service cards: a points-earning form card, a server-defined form, feedback with its
 * rating and comment rules, finding an outlet for feedback, and the store-rating prompt. The
 * device tests open cards from the Services section, submit bad input first to see each check,
 * then good input, and read the results from the fake server. Answers reach the server only after
 * Sync, so those tests wait for them with WaitUntil.
 */
using System.Linq;
using Xunit;

namespace Fenlenex.Tests
{
    public class FormsAndFeedbackTests
    {
        [Fact]
        public void AFormCardSendsItsAnswersAndEarnsItsPoints()
        {
            using var app = Guest.OnMainScreen();
            app.TapMore("Services");
            app.TapCard("Your taste: 20 points", "sectionCardsContainerRoot");
            Assert.Contains("Tell us about your taste", app.Screen);
            // The spinner starts on its first value, and picking entry 1 should send 812 as the
            // answer below.
            Assert.Contains("Spinner#spinner \"Black\"", app.Screen);
            app.Do("pick spinner 1");
            app.Do("tap toggle_button");
            // Text with the ]] characters is refused by the form's check.
            app.Do("type answers_input Oat ]] milk");
            app.Do("tap navigation_button_single");
            Assert.Contains("Please check the highlighted fields", app.Screen);
            app.Do("tap dialog_positive_button");
            app.Do("type answers_input Oat milk flat white");
            app.Do("tap navigation_button_single");
            app.Acknowledge("Thank you! Your 20 points come with the next update.", "Thank you for your answers! 20 points are yours.");
            var answers = Assert.Single(app.Client().FormCardAnswers);
            Assert.Equal(308, answers.CardId);
            // Question ids 81, 83 and 82 hold the spinner value, the text and the toggle, in the
            // order the expected array lists them.
            Assert.Equal(new[] { "812", "Oat milk flat white", "true" }, new[] { 81, 83, 82 }.Select(id => answers.Answers[id]));
            app.WaitForPoints(20);
        }

        [Fact]
        public void AnLpformLinkOpensTheServersFormWhichChecksEachFieldBeforeSending()
        {
            using var app = Guest.OnMainScreen();
            app.TapMore("Services");
            app.TapCard("Join our team", "sectionCardsContainerRoot");
            Assert.Contains("activity NativeFormActivity \"Join our team\"", app.Screen);
            // Reads where each label sits in the screen dump. A missing label gives -1, which the
            // sort check alone would not catch, so DoesNotContain follows it.
            var order = new[] { "Your name", "Phone", "Barista", "When can you start?", "We will call you back" }.Select(text => app.Screen.IndexOf(text)).ToList();
            Assert.Equal(order.OrderBy(i => i), order);
            Assert.DoesNotContain(-1, order);
            app.Do("tap navigation_button_single");
            // An empty submit marks exactly two fields.
            Assert.Equal(2, app.Screen.Split('\n').Count(line => line.Contains("error=\"Please check the highlighted fields\"")));
            app.Do("tap dialog_positive_button");
            app.Do("type answers_input[0] Anna");
            app.Do("type answers_input[1] +7 (916) 123-45-67");
            app.Do("tap radio[0]");
            app.Do("tap navigation_button_single");
            // A formatted phone number is refused here, and only the plain +7 digits are accepted.
            Assert.Contains("StyledEditText#answers_input \"+7 (916) 123-45-67\" error=", app.Screen);
            app.Do("tap dialog_positive_button");
            app.Do("type answers_input[1] +79161234567");
            app.Do("tap navigation_button_single");
            app.WaitFor("Thank you! We will call you back within three days.");
            app.Do("tap dialog_positive_button");
            Assert.Contains("activity MainScreenActivity", app.Screen);
            var form = Assert.Single(app.Server.State.FilledForms);
            // The server's form stores the values under ids 1, 2 and 3.
            Assert.Equal((1, "Anna", "+79161234567", "Barista"), (form.FormId, form.Values[1], form.Values[2], form.Values[3]));
        }

        [Fact]
        public void FeedbackNeedsStarsAndALowRatingNeedsARealComment()
        {
            using var app = Guest.OnMainScreen();
            app.TapMore("Services");
            app.TapCard("Leave feedback", "sectionCardsContainerRoot");
            Assert.Contains("How was your visit to Fenlenex today?", app.Screen);
            // Sending without stars is refused first.
            app.Do("tap dialog_positive_button");
            Assert.Contains("Please rate your visit", app.Screen);
            app.Do("tap dialog_positive_button");
            // An empty comment and one made of a word and signs are both refused for a two-star
            // rating, each with its own message.
            foreach (var (comment, problem) in new[] { ("", "Please tell us what was wrong"), ("ok!!!!!", "Please write a few words") })
            {
                app.Do("type ratingbar 2");
                app.Do("type input_message " + comment);
                app.Do("tap dialog_positive_button");
                Assert.Contains(problem, app.Screen);
                app.Do("tap dialog_positive_button");
                // Dismissing the message resets the rating to 0 of 5, so every try types the
                // rating again.
                Assert.Contains("RatingBar#ratingbar rating=0/5", app.Screen);
            }
            app.Do("type ratingbar 2");
            app.Do("type input_message The coffee was cold");
            app.Do("tap dialog_positive_button");
            Assert.Contains("toast \"Thank you. We are sorry and will do better.\"", app.Screen);
            // The feedback reaches the server only after a sync, and even then it is polled for.
            app.Sync();
            app.WaitUntil(client => client.Feedbacks.Count > 0);
            var feedback = Assert.Single(app.Client().Feedbacks);
            Assert.Equal((2, "The coffee was cold"), (feedback.Grade, feedback.Text));
        }

        [Fact]
        public void TheOutletOfAFeedbackIsFoundByPartOfItsNameOrAddress()
        {
            using var app = Guest.OnMainScreen();
            app.TapMore("Services");
            app.TapCard("Leave feedback", "sectionCardsContainerRoot");
            app.Do("tap feedback_outlet_button");
            // Types the query and returns the outlet names from the result lines, taking the
            // quoted text and cutting its first 12 characters, which are "Fenlenex on ".
            string[] Found(string query) => app.Do("type search_src_text " + query).Split('\n')
                .Where(line => line.Contains("#found_outlet_name")).Select(line => line.Split('"')[1].Substring(12)).ToArray();
            Assert.Equal(new[] { "Arbat", "Pyatnitskaya", "Tverskaya" }, Found("moscow"));
            // A blank query lists all four outlets, while "moscow" keeps three and "arbat" keeps
            // one.
            Assert.Equal(new[] { "Tverskaya", "Arbat", "Pyatnitskaya", "Nevsky" }, Found(" "));
            Assert.Equal(new[] { "Arbat" }, Found("arbat"));
            // Tapping the result picks the only outlet left, and the server records its id as 2.
            app.Do("tap found_outlet_name");
            Assert.Contains("#feedback_outlet_button \"Fenlenex on Arbat\"", app.Screen);
            app.Do("type ratingbar 5");
            app.Do("tap dialog_positive_button");
            app.Sync();
            app.WaitUntil(client => client.Feedbacks.Count > 0);
            Assert.Equal(2, Assert.Single(app.Client().Feedbacks).OutletId);
        }

        [Fact]
        public void AGoodRatingNeedsNoComment()
        {
            using var app = Guest.OnMainScreen();
            app.TapMore("Services");
            app.TapCard("Leave feedback", "sectionCardsContainerRoot");
            // A four-star rating is sent with no comment.
            app.Do("type ratingbar 4");
            app.Do("tap dialog_positive_button");
            Assert.Contains("toast \"Thank you! We are glad you liked it.\"", app.Screen);
        }

        [Fact]
        public void ACommentMostlyOfDigitsAndSignsIsNoComment()
        {
            var comments = new[] { "great food", "Кофе был холодный", "ok!!!!!", "5 5 5", "", null };
            // Comments with letters pass, while digits with spaces, a word with many signs, empty
            // and null all fail.
            Assert.Equal(new[] { true, true, false, false, false, false }, comments.Select(BackendLibrary.LpBackendUtils.IsFeedbackCommentAdequate));
        }

        [Fact]
        public void AfterAPresentAGuestOfAnHourIsAskedToRateTheAppOnTheStore()
        {
            using var server = AppOnDevice.NewServer();
            // The test runs without the multicode feature.
            server.Catalogue.Features.Remove("multicode");
            using var app = Guest.OnMainScreen(server);
            // Points and visits are set together under the state lock before the app syncs them.
            lock (server.State.Lock)
            {
                app.Client().Points = 120;
                app.Client().Visits = 3;
            }
            app.Sync();
            app.WaitForPoints(120);
            app.RedeemCroissant();
            // The first redeeming shows no prompt, even after a 500 ms wait.
            Assert.DoesNotContain("Please rate it in the store", app.Do("wait 500"));
            server.MoveClock(System.TimeSpan.FromHours(2));
            app.Sync();
            // One croissant took 50 points, from 120 down to 70, before the second redeeming after
            // the server clock moved two hours.
            app.WaitForPoints(70);
            app.RedeemCroissant();
            app.WaitFor("Do you like the app? Please rate it in the store.");
            Assert.Contains("Button#action_button \"Don't ask again\"", app.Screen);
            // The positive button opens the app's store page, and after coming back the server
            // records the answer as agree.
            Assert.Contains("dat=https://play.google.com/store/apps/details?id=com.syvetor.partner.fenlenex", app.Do("tap dialog_positive_button"));
            app.Do("back");
            app.WaitUntil(client => client.RateAppAnswer == "agree");
        }
    }
}
