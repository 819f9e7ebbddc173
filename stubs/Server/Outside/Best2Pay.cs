// Stand-in of Best2Pay (webapi/Purchase and its hosted card pages): a paid purchase returns to syvetor.com, a declined one shows the bank's refusal; declined unless a test approved "best2pay".
using System;
using System.Linq;
using System.Net;
using BackendLibrary.Backend.Utils;
using Server.Payments;

namespace Server.Outside
{
    internal class Best2Pay
    {
        private readonly Host _host;

        public Best2Pay(Host host)
        {
            _host = host;
        }

        public void Handle(Exchange exchange, string path)
        {
            switch (path)
            {
                case "webapi/Purchase":
                    Purchase(exchange);
                    return;
                case "payment/register":
                case "payment/pay":
                    HostedPage(exchange, path);
                    return;
                default:
                    exchange.NotFound();
                    return;
            }
        }

        private static string Page(string title, string body)
        {
            return SocialNetworks.Page(title, body);
        }

        /// <summary>
        /// The purchase of a payment the payment server opened (sector, order id, signature and sum
        /// must be its own): 302 to syvetor.com when paid, else the refusal page.
        /// </summary>
        private void Purchase(Exchange exchange)
        {
            var values = Exchange.ParsePairs(exchange.BodyText, false);
            var p = _host.Catalogue.Payments;
            var orderId = X.Int(Exchange.Get(values, "id"));
            var payment = _host.PaymentServer.ByGateOrder(orderId);
            if (payment == null || X.Int(Exchange.Get(values, "sector")) != p.SectorId || Exchange.Get(values, "signature") != payment.Signature
                || Exchange.Get(values, "action") != "pay" || Exchange.ParseAmount(Exchange.Get(values, "amount")) != payment.Amount
                || X.Int(Exchange.Get(values, "currency")) != p.CurrencyId)
            {
                exchange.Html(Page("Best2Pay", "<p>Error 109: wrong request parameters</p>"), 400);
                return;
            }
            GatewayOutcome outcome;
            if (Exchange.Get(values, "get_token") == "1")
            {
                var pan = X.Digits(Exchange.Get(values, "pan"));
                var month = X.Int(Exchange.Get(values, "month"));
                var year = X.Int(Exchange.Get(values, "year"));
                var problem = Gateways.CardProblem(pan, month, year, Exchange.Get(values, "cvc"));
                outcome = problem != null
                    ? _host.Gateways.Decline("best2pay", orderId, payment.Amount, problem)
                    : _host.Gateways.Charge("best2pay", orderId, payment.Amount, "Transaction declined by the issuing bank", _host.Gateways.SaveCard("b2p", pan, month, year), Gateways.Mask(pan));
            }
            else
            {
                var saved = _host.Gateways.Saved(Exchange.Get(values, "token"));
                outcome = saved == null
                    ? _host.Gateways.Decline("best2pay", orderId, payment.Amount, "Unknown card token")
                    : _host.Gateways.Charge("best2pay", orderId, payment.Amount, "Transaction declined by the issuing bank", saved.Id, Gateways.Mask(saved.Pan));
            }
            if (outcome.Paid)
            {
                exchange.Redirect("https://syvetor.com/payment/success?id=" + orderId + "&reference=" + _host.State.RandomDigits(8));
                return;
            }
            exchange.Html(Page("Best2Pay", "<p>Payment of " + X.Money(payment.Amount) + " declined: " + WebUtility.HtmlEncode(outcome.Message) + "</p>"
                + "<p><a href=\"https://syvetor.com/payment/fail?id=" + orderId + "\">Return to the shop</a></p>"));
        }

        /// <summary>
        /// payment/register and payment/pay: the hosted pages a loyalty card opens with the client's
        /// login and its encrypted token (get-best2pay-token).
        /// </summary>
        private void HostedPage(Exchange exchange, string path)
        {
            var login = exchange.Q("login");
            string token;
            try
            {
                token = Crypto.LpDecryptString(exchange.Q("token") ?? "");
            }
            catch (Exception)
            {
                token = null;
            }
            Client client;
            lock (_host.State.Lock)
            {
                client = _host.State.Client(login);
            }
            if (client == null || token == null || token != client.Best2PayToken)
            {
                exchange.Html(Page("Best2Pay", "<p>Error 401: the link is not valid</p>"), 401);
                return;
            }
            var register = path == "payment/register";
            if (exchange.Method != "POST")
            {
                exchange.Html(Page("Best2Pay", "<p>" + (register ? "Bind a bank card to account " : "Pay for account ") + client.PublicId + "</p>"
                    + "<form method=\"post\"><input type=\"text\" name=\"pan\" value=\"4111111111111111\"/><input type=\"text\" name=\"expiry\" value=\"12/" + (DateTime.UtcNow.Year + 3) % 100 + "\"/>"
                    + "<input type=\"submit\" value=\"" + (register ? "Bind card" : "Pay") + "\"/></form>"));
                return;
            }
            var form = Exchange.ParsePairs(exchange.BodyText, true);
            var pan = X.Digits(Exchange.Get(form, "pan"));
            var expiry = (Exchange.Get(form, "expiry") ?? "").Split('/');
            var problem = Gateways.CardProblem(pan, expiry.Length == 2 ? X.Int(expiry[0]) : 0, expiry.Length == 2 ? X.Int(expiry[1]) : 0, null);
            if (problem != null || !_host.Gateways.Approves("best2pay"))
            {
                exchange.Html(Page("Best2Pay", "<p>Declined: " + WebUtility.HtmlEncode(problem ?? "Transaction declined by the issuing bank") + "</p>"));
                return;
            }
            if (register)
            {
                var cardToken = _host.Gateways.SaveCard("b2p", pan, X.Int(expiry[0]), X.Int(expiry[1]));
                lock (_host.State.Lock)
                {
                    _host.State.BankCards.Add(new BoundCard { Id = _host.State.NewBankCardId(), ClientId = client.Id, Gate = "BEST2PAY", Token = cardToken, Mask = Gateways.Mask(pan), Confirmed = true });
                }
            }
            exchange.Html(Page("Best2Pay", "<p>" + (register ? "The card " + Gateways.Mask(pan) + " is bound." : "Paid.") + "</p>"));
        }
    }
}
