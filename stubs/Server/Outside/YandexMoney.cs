// Stand-in of Yandex.Money's hosted payment page (cashdesk/2.0): the shop's order paid by card, declined unless a test approved "yandex".
using System;
using System.Net;
using Server.Payments;

namespace Server.Outside
{
    internal class YandexMoney
    {
        private readonly Host _host;

        public YandexMoney(Host host)
        {
            _host = host;
        }

        public void Handle(Exchange exchange, string host, string path)
        {
            var orderNumber = X.Int(exchange.Q("orderNumber"));
            if (path == "cashdesk/2.0/success")
            {
                exchange.Html(SocialNetworks.Page("Yandex.Money", "<p>Order " + orderNumber + " is paid. You may return to the shop.</p>"));
                return;
            }
            if (path == "cashdesk/2.0/fail")
            {
                exchange.Html(SocialNetworks.Page("Yandex.Money", "<p>Order " + orderNumber + " is not paid.</p>"));
                return;
            }
            if (path != "cashdesk/2.0" && path != "cashdesk/2.0/")
            {
                exchange.NotFound();
                return;
            }
            var p = _host.Catalogue.Payments;
            var payment = _host.PaymentServer.ByGateOrder(orderNumber);
            var sum = Exchange.ParseAmount(exchange.Q("sum"));
            if (payment == null || exchange.Q("shopId") != p.YandexShopId || exchange.Q("scid") != p.YandexScid || sum != payment.Amount)
            {
                exchange.Html(SocialNetworks.Page("Yandex.Money", "<p>The shop's payment request is not valid.</p>"), 400);
                return;
            }
            if (exchange.Method != "POST")
            {
                exchange.Html(SocialNetworks.Page("Yandex.Money", "<p>Payment to shop " + WebUtility.HtmlEncode(p.YandexShopId) + ", order " + orderNumber + ": " + X.Money(sum) + "</p>"
                    + "<form method=\"post\"><input type=\"text\" name=\"pan\" value=\"4111111111111111\"/><input type=\"text\" name=\"expiry\" value=\"12/" + (DateTime.UtcNow.Year + 3) % 100 + "\"/>"
                    + "<input type=\"text\" name=\"cvc\" value=\"123\"/><input type=\"submit\" value=\"Pay\"/></form>"));
                return;
            }
            var form = Exchange.ParsePairs(exchange.BodyText, true);
            var pan = X.Digits(Exchange.Get(form, "pan"));
            var expiry = (Exchange.Get(form, "expiry") ?? "").Split('/');
            var problem = Gateways.CardProblem(pan, expiry.Length == 2 ? X.Int(expiry[0]) : 0, expiry.Length == 2 ? X.Int(expiry[1]) : 0, Exchange.Get(form, "cvc"));
            // The real Yandex.Money cashdesk reports a payment to the shop with its own checkOrder
            // and paymentAviso requests to the shop's server; this stub sends neither and only
            // records the outcome, which the payment status reads later through Gateways.Outcome.
            var outcome = problem != null
                ? _host.Gateways.Decline("yandex", orderNumber, payment.Amount, problem)
                : _host.Gateways.Charge("yandex", orderNumber, payment.Amount, "The payment was declined by the card issuer", null, Gateways.Mask(pan));
            var cashdesk = "https://" + host + "/cashdesk/2.0/";
            if (outcome.Paid)
            {
                exchange.Redirect(cashdesk + "success?orderNumber=" + orderNumber);
                return;
            }
            exchange.Html(SocialNetworks.Page("Yandex.Money", "<p>" + WebUtility.HtmlEncode(outcome.Message) + "</p><p><a href=\"" + cashdesk + "fail?orderNumber=" + orderNumber + "\">Return to the shop</a></p>"));
        }
    }
}
