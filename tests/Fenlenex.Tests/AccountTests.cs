/*
 * End-to-end tests of a guest's first launch and account: the language and city choice, the
 * optional profile form, social sign-in, SMS sign-in, phone confirmation, moving points from
 * another phone, and the email check. Each test drives an AppOnDevice with text commands through
 * Do and WaitFor, then reads its Screen dump and the fake server's Clients. Many tests build their
 * own server with AppOnDevice.NewServer and change its Catalogue before the app starts, so the
 * first launch sees those features. ToFirstScreen answers the two first-launch questions, and
 * Steps holds the waits and menu moves shared with other test classes.
 */
using System;
using System.Linq;
using Xunit;

namespace Fenlenex.Tests
{
    /// <summary>Steps many jobs share: the main screen after a first launch, waiting on what the screen or the server shows.</summary>
    internal static class Steps
    {
        /// <summary>
        /// Opens the settings screen from the main menu and waits until the activity is shown.
        /// </summary>
        public static void OpenSettings(AppOnDevice app)
        {
            app.Do("menu home");
            app.Do("tap menu_settings");
            app.WaitFor("activity SettingsActivity");
        }

        /// <summary>For texts the device's waitfor cannot name (quotes): lets the device run until the screen shows it.</summary>
        public static void WaitForScreen(AppOnDevice app, string text)
        {
            WaitUntil(app, () => app.Screen.Contains(text), text);
        }

        /// <summary>
        /// Polls the condition up to 150 times with a 200 ms device wait between tries, so it gives
        /// up after about 30 seconds of device time.
        /// </summary>
        public static void WaitUntil(AppOnDevice app, Func<bool> condition, string what = null)
        {
            for (var i = 0; i < 150 && !condition(); i++)
            {
                app.Do("wait 200");
            }
            // The condition is checked once more after the loop, so success on the last wait still
            // passes, and a failure message carries the whole screen dump.
            Assert.True(condition(), "waited in vain" + (what == null ? "" : " for " + what) + ":\n" + app.Screen);
        }
    }

    public class AccountTests
    {
        [Fact]
        public void TheChosenLanguageAndCityReachTheServerAndTheScreens()
        {
            using var app = new AppOnDevice();
            app.WaitFor("Choose your language");
            // Picks the second language, and the city prompt then comes up in that language's
            // wording instead of English.
            app.Do("pick choice_list 1");
            app.Do("tap dialog_positive_button");
            app.WaitFor("Выберите город");
            app.Do("tap action_button");
            app.Do("pick choice_list 1");
            app.Do("tap dialog_positive_button");
            app.WaitFor("activity MainScreenActivity");
            app.WaitFor("Delivery");
            // Assert.Single fails unless exactly one client has registered, so this also proves
            // the first launch made only one registration.
            var client = Assert.Single(app.Server.Clients);
            // Choosing the second entry of each list is expected to reach the server as id 2 for
            // both language and district.
            Assert.Equal(2, client.LanguageId);
            Assert.Equal(2, client.DistrictId);
        }

        [Fact]
        public void AnOnlyCityIsTakenWithoutAsking()
        {
            using var server = AppOnDevice.NewServer();
            // Leaves the catalogue with a single district, so the app sets it without showing the
            // city question and goes straight to the main screen.
            server.Catalogue.Districts.RemoveAt(1);
            using var app = new AppOnDevice(server);
            app.WaitFor("Choose your language");
            app.Do("pick choice_list 0");
            app.Do("tap dialog_positive_button");
            app.WaitFor("activity MainScreenActivity");
            Assert.Equal(1, Assert.Single(server.Clients).DistrictId);
        }

        [Fact]
        public void ClosingTheLanguageQuestionWithoutAnswerClosesTheApp()
        {
            using var app = new AppOnDevice();
            app.WaitFor("Choose your language");
            // Backing out of the language dialog without an answer leaves the app for the device's
            // home screen.
            app.Do("back");
            app.WaitFor("home screen");
        }

        [Fact]
        public void TheFirstLaunchAsksForTheProfileUntilTheRequiredNameIsGiven()
        {
            using var server = AppOnDevice.NewServer();
            server.Catalogue.Features.Add("enter-personal-info-at-first-launch");
            // With authorization turned off, the first-launch profile opens as a plain form,
            // whereas the social sign-in tests below keep it on and get SocialLoginActivity.
            server.Catalogue.Partner.AuthorizationEnabled = false;
            using var app = ToFirstScreen(server);
            app.WaitFor("activity FormActivity");
            // Only the fifth field, which is stored as answer 5, gets an email, so the required
            // name is still empty and the form is refused.
            app.Do("type answers_input[4] anna@example.com");
            app.Do("tap navigation_button_single");
            app.WaitFor("Please check the highlighted fields");
            app.Do("tap dialog_positive_button");
            // The unindexed answers_input reaches the name field, as answer 1 holding the name
            // shows.
            app.Do("type answers_input Anna");
            app.Do("tap navigation_button_single");
            app.WaitFor("activity MainScreenActivity");
            var client = Assert.Single(server.Clients);
            Assert.Equal("Anna", client.Answer(1));
            Assert.Equal("anna@example.com", client.Answer(5));
        }

        [Fact]
        public void TheWelcomeSlideshowLeadsToTheMainScreenOnTheFirstLaunchOnly()
        {
            using var server = AppOnDevice.NewServer();
            server.Catalogue.Features.Add("welcome-screen-slideshow");
            using var app = ToFirstScreen(server);
            app.WaitFor("activity SlideshowActivity");
            // The slideshow has three pages: two taps move from page 1 to page 3, and the third
            // tap leaves it.
            Assert.Contains("page 1/3", app.Screen);
            app.Do("tap navigation_button_single");
            app.Do("tap navigation_button_single");
            Assert.Contains("page 3/3", app.Screen);
            app.Do("tap navigation_button_single");
            app.WaitFor("activity MainScreenActivity");
            // After a restart, the slideshow must not come back, because it belongs only to the
            // first launch.
            using var again = app.Restart();
            again.WaitFor("activity MainScreenActivity");
            Assert.DoesNotContain("SlideshowActivity", again.Screen);
        }

        /// <summary>
        /// Runs once for each network, and each one's button is named after it.
        /// </summary>
        [Theory]
        [InlineData("vk")]
        [InlineData("facebook")]
        [InlineData("google")]
        public void SigningInWithANetworkFillsTheProfile(string network)
        {
            using var server = AppOnDevice.NewServer();
            server.Catalogue.Features.Add("enter-personal-info-at-first-launch");
            using var app = ToFirstScreen(server);
            app.WaitFor("activity SocialLoginActivity");
            app.Do("tap " + network + "_sign_in_button");
            app.WaitFor("allow the application to use your profile");
            // Picks the first web-view choice, which grants the profile consent, and the network's
            // profile data are then filled into the answers.
            app.Do("pick web_view 0");
            app.WaitFor("activity MainScreenActivity");
            var client = Assert.Single(server.Clients);
            // The email answer comes after the main screen appears, so this polls for it before
            // the name and surname are checked.
            Steps.WaitUntil(app, () => client.Answer(5) == "anna.petrova@mail.example");
            Assert.Equal("Anna", client.Answer(1));
            Assert.Equal("Petrova", client.Answer(2));
        }

        [Fact]
        public void NotNowSkipsTheSignInAndItIsOfferedAgainNextTime()
        {
            using var server = AppOnDevice.NewServer();
            server.Catalogue.Features.Add("enter-personal-info-at-first-launch");
            using var app = ToFirstScreen(server);
            app.WaitFor("activity SocialLoginActivity");
            app.Do("tap not_now_button");
            app.WaitFor("activity MainScreenActivity");
            // Skipping leaves the client with no answers at all, and the sign-in screen is shown
            // again on the next launch.
            Assert.Empty(Assert.Single(server.Clients).Answers);
            using var again = app.Restart();
            again.WaitFor("activity SocialLoginActivity");
        }

        [Fact]
        public void AKnownGuestSignsInWithThePhoneAndTheSmsCode()
        {
            using var server = AppOnDevice.NewServer();
            server.EnableSmsRegistration(true);
            using var app = ToFirstScreen(server);
            app.WaitFor("activity ExternalRegistrationStartActivity");
            // A phone number with too few digits gets an inline field error instead of a new
            // screen.
            app.Do("type phone_input +7 (999) 000-00");
            app.Do("tap navigation_button_single");
            Assert.Contains("error=\"Please enter a correct phone number\"", app.Screen);
            // The formatted number is expected to be stored as the plain +79990000001, which is
            // the key LastSmsCode is asked with.
            app.Do("type phone_input +7 (999) 000-00-01");
            app.Do("tap navigation_button_single");
            app.WaitFor("activity SmsAuthorizationActivity");
            // A two-digit code is refused on the field itself before any check with the server.
            app.Do("type sms_code_input 12");
            app.Do("tap navigation_button_single");
            Assert.Contains("sms_code_input \"12\" hint=\"Code\" error=", app.Screen);
            var code = server.LastSmsCode("+79990000001");
            // Types 2222 when the real code is 1111 and 1111 otherwise, so the typed code always
            // differs from the one sent.
            app.Do("type sms_code_input " + (code == "1111" ? "2222" : "1111"));
            app.Do("tap navigation_button_single");
            app.WaitFor("Wrong code");
            var client = Assert.Single(server.Clients);
            // After a wrong code the client exists but is not SMS-authorized yet.
            Assert.False(client.SmsAuthorized);
            app.Do("tap dialog_positive_button");
            app.Do("type sms_code_input " + code);
            app.Do("tap navigation_button_single");
            app.WaitFor("activity MainScreenActivity");
            Assert.True(client.SmsAuthorized);
            // The name comes from the server's profile for this known phone and was never typed in
            // the app.
            Assert.Equal("Ivan", client.Answer(1));
        }

        [Fact]
        public void ANewGuestGivesNameAndEmailBeforeTheSmsCode()
        {
            using var server = AppOnDevice.NewServer();
            server.EnableSmsRegistration(true);
            using var app = ToFirstScreen(server);
            app.WaitFor("activity ExternalRegistrationStartActivity");
            app.Do("type phone_input +7 (999) 123-45-67");
            app.Do("tap navigation_button_single");
            app.WaitFor("activity ExternalRegistrationFormActivity");
            // The over-long name and the incomplete email are both marked in one submit, while the
            // surname passes.
            app.Do("type name_input Anna Maria Magdalena Petrova");
            app.Do("type surname_input Petrova");
            app.Do("type email_input anna@");
            app.Do("tap navigation_button_single");
            Assert.Contains("name_input \"Anna Maria Magdalena Petrova\" hint=\"Name\" error=", app.Screen);
            Assert.Contains("email_input \"anna@\" hint=\"E-mail\" error=", app.Screen);
            // Only the two refused fields are retyped, and the surname typed earlier is kept.
            app.Do("type name_input Anna");
            app.Do("type email_input anna@example.com");
            app.Do("tap navigation_button_single");
            app.WaitFor("activity SmsAuthorizationActivity");
            app.Do("type sms_code_input " + server.LastSmsCode("+79991234567"));
            app.Do("tap navigation_button_single");
            app.WaitFor("activity MainScreenActivity");
            var client = Assert.Single(server.Clients);
            Assert.Equal("Petrova", client.Answer(2));
            // The email answer arrives after the main screen shows, so it is polled for.
            Steps.WaitUntil(app, () => client.Answer(5) == "anna@example.com");
        }

        [Fact]
        public void ThePhoneIsConfirmedWithTheCodeFromTheSms()
        {
            using var server = AppOnDevice.NewServer();
            // Requiring phone confirmation makes the app ask for the phone on the main screen.
            server.Catalogue.PhoneConfirmation.Required = true;
            using var app = Guest.OnMainScreen(server);
            app.WaitFor("Confirm your phone number to keep your points safe");
            // A bare country code is refused, and dismissing the error leaves the phone dialog
            // open for another try.
            app.Do("type restore_account_activity_edit_text +7");
            app.Do("tap dialog_positive_button");
            app.WaitFor("Please check the highlighted fields");
            app.Do("tap dialog_positive_button");
            app.Do("type restore_account_activity_edit_text +79161234567");
            app.Do("tap dialog_positive_button");
            app.WaitFor("Enter the code from the SMS");
            var code = server.LastSmsCode("+79161234567");
            // Types 1111 or 2222, whichever differs from the sent code, so the code is always
            // wrong.
            app.Do("type restore_account_activity_edit_text " + (code == "1111" ? "2222" : "1111"));
            app.Do("tap dialog_positive_button");
            app.WaitFor("The code is wrong");
            // A wrong code closes the confirmation dialog without confirming, and the restart
            // below must then ask again.
            Assert.DoesNotContain("Confirm your phone number", app.Screen);
            var client = Assert.Single(server.Clients);
            Assert.False(client.PhoneConfirmed);
            using var again = app.Restart();
            again.WaitFor("Confirm your phone number to keep your points safe");
            again.Do("type restore_account_activity_edit_text +79161234567");
            again.Do("tap dialog_positive_button");
            again.WaitFor("Enter the code from the SMS");
            again.Do("type restore_account_activity_edit_text " + server.LastSmsCode("+79161234567"));
            again.Do("tap dialog_positive_button");
            // Confirmation reaches the server after the dialog, so it is polled for, and the phone
            // is stored without formatting.
            Steps.WaitUntil(again, () => client.PhoneConfirmed);
            Assert.Equal("+79161234567", client.Phone);
            Assert.DoesNotContain("restore_account_activity", again.Screen);
        }

        [Fact]
        public void PointsOfAnOldPhoneMoveHereByTheEmailOfItsProfile()
        {
            using var server = AppOnDevice.NewServer();
            // Adds a second client with 120 points and the email as answer 5. That answer is what
            // the restore search matches.
            var old = new Server.Client { Id = "cl-old-phone", PublicId = 99001, PartnerId = server.Catalogue.PartnerId, LanguageId = 1, DistrictId = 1, Points = 120 };
            old.Answers[5] = new Server.PersonalAnswer { QuestionId = 5, Type = "edit-email", Value = "anna@example.com" };
            // The new client is added to the server's state under State.Lock, as the other direct
            // state writes in these tests are.
            lock (server.State.Lock)
            {
                server.State.Clients[old.Id] = old;
            }
            using var app = Guest.OnMainScreen(server);
            Steps.OpenSettings(app);
            app.Do("tap restore_user_label");
            app.Do("type restore_account_activity_edit_text anna@");
            app.Do("tap dialog_positive_button");
            app.WaitFor("Please check the highlighted fields");
            app.Do("tap dialog_positive_button");
            app.Do("type restore_account_activity_edit_text bob@example.com");
            app.Do("tap dialog_positive_button");
            app.WaitFor("We could not find a guest with this e-mail");
            // The negative button on the not-found message returns to the email field for another
            // try.
            app.Do("tap dialog_negative_button");
            app.Do("type restore_account_activity_edit_text anna@example.com");
            app.Do("tap dialog_positive_button");
            app.WaitFor("120 points are moved to this phone");
            app.Do("tap dialog_positive_button");
            app.WaitFor("activity MainScreenActivity");
            // The points figure holds quotes, so WaitForScreen is used, and all 120 points must
            // show here while the old client drops to 0.
            Steps.WaitForScreen(app, "text_points \"120\"");
            Assert.Equal(0, old.Points);
        }

        [Fact]
        public void ForgettingTheOldEmailOpensAMailToSupport()
        {
            using var app = Guest.OnMainScreen();
            Steps.OpenSettings(app);
            app.Do("tap restore_user_label");
            // The negative button of the restore dialog is the forgotten-email path, and it leads
            // to the support message.
            app.Do("tap dialog_negative_button");
            app.WaitFor("Please write to support and we will move your points");
            app.Do("tap dialog_positive_button");
            // Accepting the support message hands a mailto link to the device's email app.
            Assert.Contains("com.android.email opened", app.Screen);
            Assert.Contains("mailto:", app.Screen);
        }

        [Fact]
        public void ComingBackFromTheBackgroundRefreshesThePoints()
        {
            using var app = Guest.OnMainScreen();
            // The points are changed on the server while the app is in the background, so only the
            // refresh on return can show 35.
            app.Do("background");
            Assert.Single(app.Server.Clients).Points = 35;
            app.Do("foreground");
            Steps.WaitForScreen(app, "text_points \"35\"");
        }

        /// <summary>
        /// Surrounding spaces are accepted, and a top-level part of two or three letters passes
        /// while a seven-letter one fails.
        /// </summary>
        [Theory]
        [InlineData("anna@example.com", true)]
        [InlineData("  anna.petrova@mail.example.co ", true)]
        [InlineData("anna@example", false)]
        [InlineData("anna@example.company", false)]
        [InlineData("an]]na@example.com", false)]
        [InlineData("anna example@example.com", false)]
        public void AnEmailMustHaveADomainWithAShortTopLevelPart(string email, bool correct)
        {
            // A missing dot in the domain, stray brackets, and an inner space all make the email
            // incorrect.
            Assert.Equal(correct, BackendLibrary.LpBackendUtils.IsEmailCorrect(email));
        }

        /// <summary>English and the first city, up to the first screen after them.</summary>
        static AppOnDevice ToFirstScreen(Server.Host server)
        {
            // The caller owns the returned app and disposes it through its own using declaration.
            var app = new AppOnDevice(server);
            app.WaitFor("Choose your language");
            app.Do("pick choice_list 0");
            app.Do("tap dialog_positive_button");
            // The city question is shown here because the default catalogue has more than one
            // district.
            app.WaitFor("Choose your city");
            app.Do("pick choice_list 0");
            app.Do("tap dialog_positive_button");
            return app;
        }

        [Fact]
        public void BackOnTheMainScreenClosesTheApp()
        {
            using var app = Guest.OnMainScreen();
            app.Do("back");
            app.WaitFor("home screen");
        }
    }
}
