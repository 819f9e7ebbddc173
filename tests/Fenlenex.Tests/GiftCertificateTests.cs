/*
 * Tests the gift certificate path: choosing a design and a value, giving an email, paying with a
 * card that is first declined, then paying again once the fake server approves payments. The
 * certificate must end up paid, and its code must reach the given address by mail.
 */
using System.Linq;
using Xunit;

namespace Fenlenex.Tests
{
    public class GiftCertificateTests
    {
        [Fact]
        public void ACertificateIsChosenPaidAndMailedToTheGivenAddress()
        {
            using var app = Guest.OnMainScreen();
            // The first tap opens the main screen card and the second opens the card inside its
            // section.
            app.TapCard("Gift certificates");
            app.TapCard("Gift certificates", "sectionCardsContainerRoot");
            Assert.Contains("Choose a design", app.Screen);
            app.Do("tap certificateImageView[1]");
            Assert.Contains("Choose a certificate", app.Screen);
            app.Do("tap certificateContainer[1]");
            Assert.Contains("#gift_price \"Price: 2000 ₽\"", app.Screen);
            app.Do("type user_email_input anna@example");
            app.Do("tap pay_button");
            // An email without a top-level part is refused on the field.
            Assert.Contains("user_email_input \"anna@example\" hint=\"name@example.com\" error=", app.Screen);
            app.Do("type user_email_input anna@example.com");
            app.Do("wait 1000");
            app.Do("tap pay_button");
            Assert.Contains("#amount_input \"2 000.00\"", app.WaitFor("activity PaymentStartActivity"));
            app.Do("tap card_another");
            app.Do("type card_number 5555555555554444");
            app.Do("type card_date_input 11/28");
            app.Do("type cvv_input 321");
            app.Do("tap pay_button");
            // No payment is approved yet, so the card is declined and no mail is sent.
            Assert.Contains("Payment declined by the bank", app.WaitFor("tvLastItemContent"));
            Assert.Empty(app.Server.State.Mails);
            app.Do("tap navigation_button_single");
            // From here the fake server approves payments, so the retry succeeds.
            app.Server.ApprovePayments(true, "syvetor");
            app.Do("wait 1000");
            app.Do("tap pay_button");
            Assert.Contains("Thank you! 2000.00 ₽ is paid.", app.WaitFor("tvLastItemContent"));
            var certificate = app.Server.State.Certificates.Single(c => c.Paid);
            Assert.Equal(("anna@example.com", 2000m), (certificate.Email, certificate.Amount));
            // Exactly one mail goes to the given address, and it contains the paid certificate's
            // code.
            Assert.Contains(certificate.Code, Assert.Single(app.Server.State.Mails, mail => mail.To == "anna@example.com").Text);
        }
    }
}
