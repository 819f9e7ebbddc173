/*
 * Pays through the app's payment screens against the replacement server and checks both what the
 * app shows and what the server recorded: payments and their statuses, bill payments, donations,
 * bound cards and orders. The tests count on the server declining a payment until
 * ApprovePayments(true, gateway) is called, so several see a decline first and pay after
 * approving. PaymentGate, set on a fresh server before the app starts, chooses the gateway the
 * server offers. Shared helpers open a bill, type a card and wait for the result page. The last
 * test calls the library's Luhn check directly, with no device.
 */
using System.Linq;
using BackendLibrary;
using Xunit;

namespace Fenlenex.Tests
{
    public class PaymentTests
    {
        /// <summary>
        /// Opens the bills card, then the bill at this index in bill_card order and its pay button,
        /// and waits for the payment start screen.
        /// </summary>
        static void OpenBill(AppOnDevice app, int index)
        {
            app.TapCard("Subscription and catering bills");
            app.Do("tap bill_card[" + index + "]");
            app.Do("tap pay_button");
            app.WaitFor("activity PaymentStartActivity");
        }

        /// <summary>
        /// Fills all three card fields, waits a second on the device, then taps pay.
        /// </summary>
        static void TypeCard(AppOnDevice app, string pan, string date, string cvv)
        {
            app.Do("type card_number " + pan);
            app.Do("type card_date_input " + date);
            app.Do("type cvv_input " + cvv);
            app.Do("wait 1000");
            app.Do("tap pay_button");
        }

        /// <summary>
        /// The result page's last item text carries the outcome, paid or declined.
        /// </summary>
        static string Result(AppOnDevice app) => app.WaitFor("tvLastItemContent");

        /// <summary>
        /// The newest payment on the server, the one the last attempt made.
        /// </summary>
        static Server.Payment LastPayment(AppOnDevice app) => app.Server.State.Payments.Last();

        [Fact]
        public void ABillIsPaidWithANewCardAfterADeclineAndTheNextWithTheSavedCard()
        {
            using var app = Guest.OnMainScreen();
            OpenBill(app, 0);
            // The form shows the sum grouped with a space, while the result text shows it as
            // 1500.00.
            Assert.Contains("#amount_input \"1 500.00\"", app.Screen);
            app.Do("tap card_another");
            TypeCard(app, "4111 1111 1111 1111", "12/30", "123");
            Assert.Contains("Payment declined by the bank", Result(app));
            Assert.Equal("NOT_ALLOWED", LastPayment(app).Status);
            // Going back from the decline leaves the typed card on the form, so pay_button retries
            // with it once payments are approved.
            app.Do("tap navigation_button_single");
            app.Server.ApprovePayments(true, "syvetor");
            app.Do("wait 1000");
            app.Do("tap pay_button");
            Assert.Contains("Thank you! 1500.00 ₽ is paid.", Result(app));
            // The decline left no bill payment: the single one is the approved 1500.
            Assert.Equal(1500m, Assert.Single(app.Server.State.BillPayments).Amount);
            app.Do("tap navigation_button_single");
            OpenBill(app, 1);
            // The first payment saved the card, listed as card_number on the next bill; tapping it
            // pays without typing.
            app.Do("tap card_number");
            Assert.Contains("Thank you! 4200.00 ₽ is paid.", Result(app));
            // The payment used the one bound card.
            Assert.Equal(LastPayment(app).BankCardId, Assert.Single(app.Server.State.BankCards).Id);
        }

        [Fact]
        public void ASavedCardIsRemovedOnlyAfterConfirmationAndWhenTheServerAgrees()
        {
            using var app = Guest.OnMainScreen();
            // A confirmed card for the guest is put on the server before the bill is opened, so
            // the form lists it.
            var card = new Server.BoundCard { Id = 77, ClientId = app.Client().Id, Gate = "SYVETOR", Token = "stub-card", Mask = "5555 ****** 4444", Confirmed = true };
            app.Server.State.BankCards.Add(card);
            OpenBill(app, 0);
            app.Do("tap card_delete_icon");
            Assert.Contains("Remove this card?", app.Screen);
            // Cancelling keeps the card without asking the server.
            app.Do("tap dialog_negative_button");
            // A card already marked forgotten makes the server's answer a "not found" dialog,
            // after which the card is still listed.
            card.Forgotten = true;
            app.Do("tap card_delete_icon");
            app.Do("tap dialog_positive_button");
            app.WaitFor("The card is not found");
            Assert.Contains("5555 ****** 4444", app.Do("tap dialog_positive_button"));
            // With the flag cleared the server agrees: the card leaves the screen and the server
            // marks it forgotten.
            card.Forgotten = false;
            app.Do("tap card_delete_icon");
            app.Do("tap dialog_positive_button");
            Assert.DoesNotContain("5555 ****** 4444", app.Screen);
            Assert.True(card.Forgotten);
        }

        [Fact]
        public void TheCardFormRefusesABadNumberDateOrCvvBeforeAnyPayment()
        {
            using var app = Guest.OnMainScreen();
            OpenBill(app, 0);
            app.Do("tap card_another");
            // Each row has exactly one bad field: 4111111111111112 fails the Luhn check, 13 is no
            // month, "1230" and "/1230" are not in MM/YY form, and "12" is too short for a CVV.
            foreach (var (pan, date, cvv, field) in new[]
            {
                ("4111111111111112", "12/30", "123", "card_number"),
                ("4111111111111111", "13/30", "123", "card_date_input"),
                ("4111111111111111", "1230", "123", "card_date_input"),
                ("4111111111111111", "/1230", "123", "card_date_input"),
                ("4111111111111111", "12/30", "12", "cvv_input")
            })
            {
                TypeCard(app, pan, date, cvv);
                Assert.Single(app.Screen.Split('\n'), line => line.Contains(" error="));
                // Exactly one field shows an error, it is this row's field, and the card-number
                // message appears only for the number row.
                Assert.Contains("EditText#" + field + " ", app.Screen.Split('\n').Single(line => line.Contains(" error=")));
                Assert.Equal(field == "card_number", app.Screen.Contains("error=\"The card number is wrong\""));
            }
            // No refused row reached the server.
            Assert.Empty(app.Server.State.Payments);
        }

        [Fact]
        public void ADonationTakesTheTypedSumAndRefusesZero()
        {
            using var app = Guest.OnMainScreen();
            app.TapMore("Services");
            app.TapCard("Tips for our baristas", "sectionCardsContainerRoot");
            app.Do("pick choice_list 1");
            app.Do("tap dialog_positive_button");
            Assert.Contains("#amount_input \"100.00\"", app.WaitFor("activity PaymentStartActivity"));
            // A zero sum is refused as soon as a card option is tapped, before any card form.
            app.Do("type amount_input 0");
            app.Do("tap card_another");
            Assert.Contains("The sum is not correct", app.Screen);
            app.Do("tap dialog_positive_button");
            // Typing 25000 is expected to give a 250.00 payment, as the result below asserts.
            app.Do("type amount_input 25000");
            app.Do("wait 1000");
            app.Do("tap card_another");
            app.Server.ApprovePayments(true, "syvetor");
            TypeCard(app, "4111111111111111", "12/30", "123");
            Assert.Contains("Thank you! 250.00 ₽ is paid.", Result(app));
            var donation = Assert.Single(app.Server.State.Donations);
            // The donation records the sum and the id of the purpose chosen from the list.
            Assert.Equal((250m, 2), (donation.Amount, donation.PurposeId));
        }

        [Fact]
        public void AServicePaymentLinkOnACardsPageStartsThePayment()
        {
            // This card is in the Services of the city that OrderingTests.InSaintPetersburg sets
            // up.
            using var app = OrderingTests.InSaintPetersburg();
            app.TapMore("Services");
            app.TapCard("Office coffee service", "sectionCardsContainerRoot");
            app.WaitFor("Coffee subscription for your office");
            // A link on the card's web page starts the payment with its own sum.
            app.Do("pick webview 0");
            Assert.Contains("#amount_input \"350.00\"", app.WaitFor("activity PaymentStartActivity"));
            app.Server.ApprovePayments(true, "syvetor");
            app.Do("tap card_another");
            TypeCard(app, "4111111111111111", "12/30", "123");
            Assert.Contains("Thank you! 350.00 ₽ is paid.", Result(app));
            Assert.Equal("NV_SERVICE_ORDER", LastPayment(app).HandlerType);
            // The payment is handled as a service order, and the donation's source names that
            // order.
            Assert.Equal("nv-service:FNX-0001", Assert.Single(app.Server.State.Donations).Source);
        }

        [Fact]
        public void ABest2PayLinkOpensWithTheClientsTokenAndBindsTheCard()
        {
            using var app = Guest.OnMainScreen();
            app.TapMore("Services");
            app.TapCard("Bind a bank card", "sectionCardsContainerRoot");
            // The page shows the client's public id, so the link was opened with the client's
            // token.
            app.WaitFor("Bind a bank card to account " + app.Client().PublicId);
            app.Server.ApprovePayments(true, "best2pay");
            // Following the link with best2pay approved binds a card through that gateway.
            app.Do("pick webview 0");
            app.WaitFor("is bound");
            Assert.Equal("BEST2PAY", Assert.Single(app.Server.State.BankCards).Gate);
        }

        [Fact]
        public void AnSmsDonationOpensTheMessagesAppWithTheSum()
        {
            using var app = Guest.OnMainScreen();
            app.TapMore("Services");
            app.TapCard("Top up by SMS", "sectionCardsContainerRoot");
            // Zero and a fractional sum are each refused with a "Wrong sum" dialog.
            foreach (var sum in new[] { "0", "1.5" })
            {
                app.Do("tap navigation_button_single");
                app.Do("type input_message " + sum);
                app.Do("tap dialog_positive_button");
                Assert.Contains("Wrong sum", app.Screen);
                app.Do("tap dialog_positive_button");
            }
            app.Do("tap navigation_button_single");
            app.Do("type input_message 150");
            var screen = app.Do("tap dialog_positive_button");
            Assert.Contains("smsto:7377", screen);
            // The SMS goes to this short number with a body of the prefix, the client's public id
            // and the sum.
            Assert.Contains("sms_body=FNX " + app.Client().PublicId + " 150", screen);
        }

        /// <summary>
        /// Each row gives the PaymentGate value, the gateway name for ApprovePayments, that
        /// gateway's decline text and, for PAYEEZY, its own expiry date.
        /// </summary>
        [Theory]
        [InlineData("BEST2PAY", "best2pay", "Transaction declined by the issuing bank")]
        [InlineData("YANDEX_MONEY", "yandex", "The payment was declined by the card issuer")]
        [InlineData("STRIPE", "stripe", "Your card was declined.")]
        [InlineData("STRIPE_CONNECT", "stripe", "Your card was declined.")]
        [InlineData("PAYEEZY", "payeezy", "Transaction declined: Do Not Honor", "01/29")]
        [InlineData("USA_EPAY", "usaepay", "Card Declined (00)")]
        public void EachGatewayShowsItsDeclineAndPaysOnceApproved(string gate, string gateway, string decline, string date = "10/29")
        {
            using var server = AppOnDevice.NewServer();
            server.PaymentGate = gate;
            using var app = Guest.OnMainScreen(server);
            OpenBill(app, 0);
            app.Do("tap card_another");
            // Yandex pays through a browser page instead of the card form, so the page's link is
            // picked and the decline is read there.
            if (gate == "YANDEX_MONEY")
            {
                app.WaitFor("Yandex.Money Payment to shop 151");
                app.Do("pick card_browser 0");
                app.WaitFor(decline);
                app.Do("back");
                app.Server.ApprovePayments(true, gateway);
                app.Do("wait 1000");
                app.Do("tap card_another");
                app.WaitFor("Yandex.Money Payment to shop 151");
                app.Do("pick card_browser 0");
            }
            else
            {
                TypeCard(app, "4242424242424242", date, "123");
                if (gate == "BEST2PAY")
                {
                    app.WaitFor("Return to the shop");
                    app.Do("pick card_browser 0");
                }
                Assert.Contains(decline, Result(app));
                app.Do("tap navigation_button_single");
                app.Server.ApprovePayments(true, gateway);
                app.Do("wait 1000");
                app.Do("tap pay_button");
            }
            Assert.Contains("Thank you! 1500.00 ₽ is paid.", Result(app));
            // The app asks for the status of a Yandex payment only from its success page.
            Assert.Equal(new[] { gate == "YANDEX_MONEY" ? "IN_PROGRESS" : "NOT_ALLOWED", "SUCCEEDED" }, app.Server.State.Payments.Select(p => p.Status));
            // Two attempts, yet only the approved one became a bill payment.
            Assert.Single(app.Server.State.BillPayments);
        }

        [Fact]
        public void ASavedBest2PayCardNeeding3DSAsksForItsCvvFirst()
        {
            using var server = AppOnDevice.NewServer();
            server.PaymentGate = "BEST2PAY";
            // Approving before the first payment lets it succeed and bind the card.
            server.ApprovePayments(true, "best2pay");
            using var app = Guest.OnMainScreen(server);
            OpenBill(app, 0);
            app.Do("tap card_another");
            TypeCard(app, "4111111111111111", "12/30", "123");
            Assert.Contains("Thank you! 1500.00 ₽ is paid.", Result(app));
            app.Do("tap navigation_button_single");
            // The saved card now needs 3DS.
            Assert.Single(server.State.BankCards).Need3DS = true;
            OpenBill(app, 1);
            app.Do("tap card_number");
            Assert.Contains("Enter the CVV of card 4111 ****** 1111", app.Screen);
            // The CVV is asked before any second payment reaches the server.
            Assert.Single(server.State.Payments);
            app.Do("type input_message 123");
            app.Do("tap dialog_positive_button");
            Assert.Contains("Thank you! 4200.00 ₽ is paid.", Result(app));
        }

        [Fact]
        public void AnOrderIsPaidWithAndroidPayOnceTheWalletGivesAToken()
        {
            using var server = AppOnDevice.NewServer();
            // Android Pay is added to pickup's payment types on a fresh server before the app
            // first loads them.
            var paymentTypes = server.Catalogue.DigitalOrdering.Processes.Single(p => p.Type == "PICKUP").Defaults.PaymentTypes;
            paymentTypes.Add("ANDROID_PAY");
            server.PaymentGate = "STRIPE";
            using var app = Guest.OnMainScreen(server);
            app.TapCard("Order online");
            app.WaitFor("How would you like to get your order?");
            app.Do("pick radio_group 1");
            app.Do("pick place_container 0");
            app.WaitFor("activity DigitalOrderingMainActivity");
            app.TapCard("Bakery", "recycler_view");
            app.TapCard("Croissant", "categoryRecycler");
            app.Do("tap action_button");
            app.Do("tap cart_panel");
            app.Do("tap cart_order");
            app.Do("type answers_input Ivan");
            app.Do("pick payment_type_group 2");
            app.Do("tap pay_button");
            // Without a wallet token the app stays on checkout and no order is made.
            Assert.Contains("activity DigitalOrderingCheckoutActivity", app.Do("wait 500"));
            Assert.Empty(server.State.DoOrders);
            app.Do("wallet tok_visa");
            server.ApprovePayments(true, "stripe");
            // The type is removed after the token is given, so the server refuses the order: no
            // card is bound and no payment is made.
            paymentTypes.Remove("ANDROID_PAY");
            app.Do("wait 1000");
            app.Do("tap pay_button");
            app.WaitFor("Sorry, this is not available now");
            app.Do("wait 1000");
            Assert.Empty(server.State.BankCards);
            Assert.Empty(server.State.Payments);
            app.Do("tap dialog_positive_button");
            // With the type back, the order is paid by Android Pay and one payment succeeds.
            paymentTypes.Add("ANDROID_PAY");
            app.Do("wait 1000");
            app.Do("tap pay_button");
            app.WaitFor("is accepted!");
            Assert.Equal("ANDROID_PAY", Assert.Single(server.State.DoOrders).PaymentType);
            Assert.Equal("SUCCEEDED", Assert.Single(server.State.Payments).Status);
        }

        [Theory]
        [InlineData("4111 1111 1111 1111", true)]
        [InlineData("5555555555554444", true)]
        [InlineData("79927398713", true)]
        [InlineData("4111111111111112", false)]
        [InlineData("79927398710", false)]
        [InlineData("", false)]
        public void TheLuhnCheckAcceptsOnlyValidNumbers(string number, bool valid)
        {
            // 79927398713 passes and 79927398710 fails although they differ only in the check
            // digit; a spaced number is accepted and the empty string is not.
            Assert.Equal(valid, LpBackendUtils.LuhnCheck(number));
        }
    }
}
