/*
 * Walks a guest through every way a card is used at the counter: sums typed for the bonus card,
 * digital codes, the discount card, presents bought with points alone or several at once in the
 * multicode cart, paying with points, and the guest QR card. Each flow ends by checking the Uses
 * the server recorded, with purchase amounts in hundredths, so 400 typed becomes 40000.
 * WithoutMulticode removes that feature before the app starts, so cards go through their
 * single-card screens. WithoutSyncFor ages the stored sync time to test the time limits, and the
 * last test checks PurchaseAmount and BonusCard directly.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BackendLibrary.Backend.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Fenlenex.Tests
{
    public class ValidationTests
    {
        static AppOnDevice WithoutMulticode(Server.Host server)
        {
            // Must run before Guest.OnMainScreen, which starts the app against this catalogue;
            // with multicode on, tapping Bonus card opens MulticodeCartActivity instead of
            // SumInputActivity.
            server.Catalogue.Features.Remove("multicode");
            return Guest.OnMainScreen(server);
        }

        static int BonusCardCodes(AppOnDevice app)
        {
            lock (app.Server.State.Lock)
            {
                // Counts only codes issued for CardId 1; the lock keeps the read consistent with
                // the server.
                return app.Server.State.DigitalCodes.Values.Count(code => code.CardId == 1);
            }
        }

        /// <summary>Leaves and quits the app, makes its last sync the given hours older, and starts it again with the loyalty server down.</summary>
        static AppOnDevice WithoutSyncFor(AppOnDevice app, long hours)
        {
            // The model file is stored as encrypted JSON, so it is read with
            // Crypto.LpDecryptString and written back with Crypto.LpEncryptString.
            var file = Path.Combine(app.DataDir, "Documents", "model");
            app.Do("background");
            // The app is quit before the file is edited, and a new AppOnDevice over the same
            // DataDir then starts from the edited model.
            app.Quit();
            var model = JObject.Parse(Crypto.LpDecryptString(File.ReadAllText(file)));
            // The timestamp is in milliseconds; for 2 hours it moves back 2 × 3600 × 1000 =
            // 7,200,000.
            model["LastSyncTimestampServer"] = (long)model["LastSyncTimestampServer"] - hours * 3600 * 1000;
            File.WriteAllText(file, Crypto.LpEncryptString(model.ToString()));
            // With the status call failing, the app cannot refresh its sync on start and must work
            // from the aged time; the outage dialog is dismissed before the app is returned.
            app.Server.Loyalty.Outage = "status";
            var later = new AppOnDevice(app.Server, app.DataDir);
            later.WaitFor("activity MainScreenActivity");
            later.WaitFor("The service is not available now");
            later.Do("tap dialog_positive_button");
            later.ReadHints();
            return later;
        }

        /// <summary>
        /// Returns the quoted text shown after "#id ", or an empty string when the view is not on
        /// the screen.
        /// </summary>
        static string Field(string screen, string id) => Regex.Match(screen, "#" + id + " \"([^\"]*)\"").Groups[1].Value;

        [Fact]
        public void TheBonusCardTakesThePurchaseSumAndEarnsItsPoints()
        {
            using var server = AppOnDevice.NewServer();
            using var app = WithoutMulticode(server);
            app.TapCard("Bonus card");
            Assert.Contains("activity SumInputActivity", app.Screen);
            app.Do("type input_sum_string 400");
            app.Do("tap navigation_button_single");
            Assert.Contains("activity SpecialCardValidationActivity", app.Screen);
            Assert.Contains("ImageView#card_qr_code image=bitmap", app.Screen);
            app.ReadHints();
            app.Do("tap navigation_button_single");
            // 400 typed earns 40 points, a tenth of the sum; the use is stored with PurchaseAmount
            // 40000.
            app.WaitFor("You got 40 points for your purchase of 400.00");
            app.Do("tap dialog_positive_button");
            app.WaitForPoints(40);
            var use = Assert.Single(app.Client().Uses);
            Assert.Equal(("bonuscard", 40000, 40), (use.Type, use.PurchaseAmount, use.PointsChange));
        }

        [Fact]
        public void TheBonusCardRefusesAnEmptyOrOutOfRangeSum()
        {
            using var server = AppOnDevice.NewServer();
            using var app = WithoutMulticode(server);
            app.TapCard("Bonus card");
            // An empty sum, 0.99 just under the minimum and 50000.01 just over the maximum each
            // bring the same range message and leave the guest on SumInputActivity; 50000 itself,
            // the upper bound, is accepted.
            foreach (var sum in new[] { "", "0.99", "50000.01" })
            {
                app.Do("type input_sum_string " + sum);
                app.Do("tap navigation_button_single");
                Assert.Contains("Enter a sum from 1.00 to 50000.00", app.Screen);
                app.Do("tap dialog_positive_button");
                Assert.Contains("activity SumInputActivity", app.Screen);
            }
            app.Do("type input_sum_string 50000");
            app.Do("tap navigation_button_single");
            Assert.Contains("activity SpecialCardValidationActivity", app.Screen);
        }

        [Fact]
        public void TheLoyaltyCardShowsItsCodeAsDigitsFetchedOnceAndAUsedCodeIsNotShownAgain()
        {
            using var app = Guest.OnMainScreen();
            app.TapCard("Bonus card");
            app.ReadHints();
            // No digital code exists before the guest asks for one.
            Assert.Equal(0, BonusCardCodes(app));
            app.Do("tap search_favorite_item_favorite_button");
            // The first tap fetches a code of at least six digits, the second tap switches back to
            // the QR view, and the third shows the same code again. The count of 1 proves the code
            // was fetched only once.
            var code = Field(app.WaitFor("Code for the cashier"), "card_digital_code");
            Assert.Matches("^[0-9]{6,}$", code);
            Assert.Contains("ImageView#card_qr_code", app.Do("tap search_favorite_item_favorite_button"));
            Assert.Equal(code, Field(app.Do("tap search_favorite_item_favorite_button"), "card_digital_code"));
            Assert.Equal(1, BonusCardCodes(app));
            // A cashier scan of 25000 (250.00) earns 25 points, again a tenth; once used, the next
            // request gets a new code.
            Assert.True(app.Server.CashierScan(code, 25000).Accepted);
            app.Do("tap navigation_button_single");
            app.WaitFor("You got 25 points");
            app.Do("tap dialog_positive_button");
            app.TapCard("Bonus card");
            app.Do("tap search_favorite_item_favorite_button");
            var next = Field(app.WaitFor("Code for the cashier"), "card_digital_code");
            Assert.Matches("^[0-9]{6,}$", next);
            Assert.NotEqual(code, next);
        }

        [Fact]
        public void TheDiscountCardShowsTheGuestsNumberAndReportsTheVisit()
        {
            using var app = Guest.OnMainScreen();
            app.TapCard("Discount card 5%");
            // The card number shown is the client's PublicId itself.
            Assert.Contains("Card number: " + app.Client().PublicId, app.Screen);
            Assert.Contains("Show this code to the cashier to get 5% off", app.Screen);
            app.Do("tap navigation_button_single");
            Assert.Contains("activity MainScreenActivity", app.Screen);
            // The visit is recorded as a discountcard use only after the guest leaves the card, so
            // the test polls for it.
            app.WaitUntil(client => client.Uses.Count > 0);
            Assert.Equal("discountcard", Assert.Single(app.Client().Uses).Type);
        }

        [Fact]
        public void APresentIsRedeemedForPointsWithItsCode()
        {
            using var server = AppOnDevice.NewServer();
            using var app = WithoutMulticode(server);
            // 60 points cover the 50-point croissant, leaving 10 after the redeem.
            app.GivePoints(60);
            app.TapCard("Croissant for 50 points");
            app.ReadHints();
            app.Do("tap navigation_button_single");
            app.Do("tap redeem_now_button");
            Assert.Contains("Get for 50 points", app.Screen);
            app.Do("tap dialog_positive_button");
            Assert.Contains("activity CardValidationActivity", app.Screen);
            Assert.Contains("ImageView#qr_code_container image=bitmap", app.Screen);
            app.Do("tap actionButton");
            Assert.Contains("Has the cashier scanned the code?", app.Screen);
            app.Do("tap dialog_positive_button");
            Assert.Contains("activity MainScreenActivity", app.Screen);
            app.WaitForPoints(10);
            app.Sync();
            // The present is recorded by the sync, so the test waits for a use other than
            // bonuscard; card 102 and a change of -50 are expected.
            app.WaitUntil(client => client.Uses.Any(use => use.Type != "bonuscard"));
            var use = Assert.Single(app.Client().Uses);
            Assert.Equal(("present", 102, -50), (use.Type, use.CardId, use.PointsChange));
        }

        [Fact]
        public void APresentWithAUseWindowNeedsASyncUnderAnHourOldAndPayingWithPointsOneUnderFourteenDays()
        {
            using var server = AppOnDevice.NewServer();
            // With EnableFromDays at -1 on card 102, a sync 2 hours old already refuses the
            // croissant while paying with points still opens.
            server.Catalogue.Card(102).EnableFromDays = -1;
            using var first = WithoutMulticode(server);
            first.GivePoints(60);
            using var later = WithoutSyncFor(first, 2);
            later.TapCard("Croissant for 50 points");
            later.ReadHints();
            later.Do("tap navigation_button_single");
            Assert.Contains("You have used all codes", later.Screen);
            later.Do("tap dialog_positive_button");
            later.Do("back");
            later.TapCard("Pay with points");
            Assert.Contains("activity CardActivity", later.Screen);
            // The second call moves the timestamp back a further 14 × 24 = 336 hours from what the
            // file then holds, and now paying with points is refused as well.
            using var stale = WithoutSyncFor(later, 14 * 24);
            stale.TapCard("Pay with points");
            Assert.Contains("You have used all codes", stale.Screen);
        }

        [Fact]
        public void PointsSpentWhileASyncIsUnderWayAreTakenFromItsReply()
        {
            using var server = AppOnDevice.NewServer();
            using var app = WithoutMulticode(server);
            app.GivePoints(60);
            lock (server.State.Lock)
            {
                // Unlocking card 106 makes the held sync's reply bring Gift cookie, which shows
                // when that reply has been applied.
                app.Client().Unlocked.Add(106);
            }
            // The sync reply is held while the croissant is redeemed, so the spend happens during
            // the sync; the test clears HoldSyncs at the end.
            server.Loyalty.HoldSyncs = true;
            app.Sync();
            app.RedeemCroissant();
            app.WaitForPoints(10);
            server.Loyalty.ReleaseSync();
            app.WaitFor("Gift cookie");
            // After the reply arrives, the balance must still be 10 and not the 60 the server held
            // when the sync started.
            Assert.Contains("TextView#text_points \"10\"", app.Do("wait 1000"));
            server.Loyalty.HoldSyncs = false;
        }

        [Fact]
        public void APresentTheGuestCannotAffordIsRefusedWithItsPrice()
        {
            using var server = AppOnDevice.NewServer();
            using var app = WithoutMulticode(server);
            // 40 points are short of the 50-point price, so the price is named and the guest stays
            // on the card.
            app.GivePoints(40);
            app.TapCard("Croissant for 50 points");
            app.ReadHints();
            app.Do("tap navigation_button_single");
            Assert.Contains("Not enough points: the present costs 50", app.Screen);
            app.Do("tap dialog_positive_button");
            Assert.Contains("activity CardActivity", app.Screen);
        }

        [Fact]
        public void PayingWithPointsTakesNoMoreThanTheGuestHas()
        {
            using var app = Guest.OnMainScreen();
            app.TapCard("Pay with points");
            // With no points the card refuses at once; after 40 points the allowed sum is 40.00,
            // one point per 1.00.
            Assert.Contains("You have no points to pay with", app.Screen);
            app.Do("tap dialog_positive_button");
            app.GivePoints(40);
            app.TapCard("Pay with points");
            app.Do("tap navigation_button_single");
            Assert.Contains("You can pay 40.00", app.Screen);
            app.Do("type input_sum_string 50");
            app.Do("tap navigation_button_single");
            // 50 exceeds the 40 available and is refused; 30 is accepted and recorded as
            // PurchaseAmount 3000 with -30 points, leaving 10.
            Assert.Contains("Not enough points to pay", app.Screen);
            app.Do("tap dialog_positive_button");
            app.Do("type input_sum_string 30");
            app.Do("tap navigation_button_single");
            Assert.Contains("Get for 30 points", app.Screen);
            app.Do("tap dialog_positive_button");
            Assert.Contains("activity CardValidationActivity", app.Screen);
            app.Do("tap actionButton");
            app.Do("tap dialog_positive_button");
            app.WaitForPoints(10);
            app.Sync();
            app.WaitUntil(client => client.Uses.Any(use => use.Type != "bonuscard"));
            var use = Assert.Single(app.Client().Uses);
            Assert.Equal(("pay-with-points-card", 3000, -30), (use.Type, use.PurchaseAmount, use.PointsChange));
        }

        [Fact]
        public void TheGuestQrCardShowsItsCodeUntilDone()
        {
            using var app = Guest.OnMainScreen();
            app.TapMore("Services");
            app.TapCard("Guest QR code", "sectionCardsContainerRoot");
            Assert.Contains("activity CardValidationActivity", app.Screen);
            Assert.Contains("TextView#validation_title_market \"Guest QR code\"", app.Screen);
            Assert.Contains("ImageView#qr_code_container image=bitmap", app.Screen);
            // Back does not leave the validation screen; only actionButton returns to the main
            // screen.
            Assert.Contains("activity CardValidationActivity", app.Do("back"));
            app.Do("tap actionButton");
            Assert.Contains("activity MainScreenActivity", app.Screen);
        }

        [Fact]
        public void SeveralPresentsAreRedeemedTogetherWithTheBonusCard()
        {
            using var app = Guest.OnMainScreen();
            app.GivePoints(150);
            app.TapCard("Croissant for 50 points");
            app.ReadHints();
            Assert.Contains("#multicode_count \"1\"", app.Do("tap multicode_plus_button"));
            app.Do("back");
            app.TapCard("Any coffee for 120 points");
            app.ReadHints();
            // The croissant (50) plus the coffee (120) needs 170 of 150 points, so the plus is
            // refused and the count stays 0.
            Assert.Contains("Not enough points for these presents", app.Do("tap multicode_plus_button"));
            app.Do("tap dialog_positive_button");
            Assert.Contains("#multicode_count \"0\"", app.Screen);
            // The expected 30 at the end is 200 less the 170 spent. A second plus on the coffee is
            // refused, because only one of it may be taken at a time.
            app.GivePoints(200);
            app.Do("tap multicode_plus_button");
            Assert.Contains("Only one such present can be taken at a time", app.Do("tap multicode_plus_button"));
            app.Do("tap dialog_positive_button");
            Assert.Contains("#multicode_count \"1\"", app.Screen);
            app.Do("back");
            app.TapCard("Bonus card");
            // With multicode on and presents in the cart, the Bonus card opens
            // MulticodeCartActivity, which shows the total spend.
            Assert.Contains("activity MulticodeCartActivity", app.Screen);
            Assert.Contains("170 points will be spent", app.Screen);
            app.Do("tap navigation_button_single");
            app.ReadHints();
            Assert.Contains("Croissant for 50 points (1)", app.Screen);
            Assert.Contains("Any coffee for 120 points (1)", app.Screen);
            app.Do("tap navigation_button_single");
            app.Do("tap dialog_positive_button");
            app.WaitForPoints(30);
            app.Sync();
            app.WaitUntil(client => client.Uses.Any(use => use.Type != "bonuscard"));
            // Only accepted present uses count, sorted by card id, so the order of redeeming does
            // not matter.
            Assert.Equal(new[] { 102, 103 }, app.Client().Uses.Where(use => use.Type == "present" && use.Accepted).Select(use => use.CardId).OrderBy(id => id));
        }

        [Fact]
        public void NoMoreThanTwentyPresentsAreTakenAtOnce()
        {
            using var server = AppOnDevice.NewServer();
            // MoveToHiddenAfterUse is off on card 102, which lets the croissant be added twenty
            // times.
            server.Catalogue.Card(102).MoveToHiddenAfterUse = false;
            using var app = Guest.OnMainScreen(server);
            // 2000 points cover 20 × 50 = 1000, so the refusal at the 21st tap comes from the
            // limit of twenty and not from the balance.
            app.GivePoints(2000);
            app.TapCard("Croissant for 50 points");
            app.ReadHints();
            for (var i = 0; i < 20; i++)
            {
                app.Do("tap multicode_plus_button");
            }
            Assert.Contains("#multicode_count \"20\"", app.Screen);
            Assert.Contains("You cannot take more presents at once", app.Do("tap multicode_plus_button"));
        }

        [Fact]
        public void TheWelcomePresentIsTakenOnceAndLeavesTheMainScreen()
        {
            using var app = Guest.OnMainScreen();
            app.TapCard("Welcome cappuccino");
            app.ReadHints();
            app.Do("tap navigation_button_single");
            app.Do("tap redeem_now_button");
            app.ReadHints();
            Assert.Contains("Welcome cappuccino (1)", app.Screen);
            app.Do("tap navigation_button_single");
            app.Do("tap dialog_positive_button");
            Assert.Contains("activity MainScreenActivity", app.Screen);
            // The present leaves the main screen at once, and the sync must not bring it back; the
            // extra wait gives it time to reappear if it would.
            Assert.DoesNotContain("Welcome cappuccino", app.Screen);
            app.Sync();
            app.WaitFor("Croissant for 50 points");
            Assert.DoesNotContain("Welcome cappuccino", app.Do("wait 500"));
            // Card 101 must be recorded once as a present use and accepted.
            var use = Assert.Single(app.Client().Uses, u => u.Type == "present");
            Assert.Equal((101, true), (use.CardId, use.Accepted));
        }

        [Fact]
        public void AnEnteredSumIsReadWithEitherSeparatorAndRefusedWhenItIsNoSum()
        {
            // The multiplier 100 makes "12,5" 1250 hundredths and " 12.75 " 1275; either separator
            // is read, and surrounding spaces are ignored.
            Assert.Equal(1250, new BackendLibrary.Backend.ModelFolder.PurchaseAmount("12,5", 100).Amount);
            Assert.Equal(1275, new BackendLibrary.Backend.ModelFolder.PurchaseAmount(" 12.75 ", 100).Amount);
            // An empty string, letters, a sign, an exponent or an over-long number each throw
            // ArgumentException.
            foreach (var sum in new[] { "", "12a", "-5", "1e3", "99999999999" })
            {
                Assert.Throws<System.ArgumentException>(() => new BackendLibrary.Backend.ModelFolder.PurchaseAmount(sum, 100));
            }
            // IncreaseCurrencyRanc formats hundredths back to a sum: 1250 with 100 becomes
            // "12.50".
            Assert.Equal("12.50", BackendLibrary.Backend.ModelFolder.PurchaseAmount.IncreaseCurrencyRanc(1250, 100));
            var card = new BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards.BonusCard { PurchaseMin = 100, PurchaseMax = 5000000, Multiplier = 100 };
            // Both bounds are inclusive: 100 and 5000000 (1.00 and 50000.00) pass, while 99 and
            // 5000001 fail.
            Assert.Equal(new[] { false, true, true, false }, new[] { 99, 100, 5000000, 5000001 }.Select(amount => card.IsCorrectBonusCardSum(new BackendLibrary.Backend.ModelFolder.PurchaseAmount(amount))));
        }
    }
}
