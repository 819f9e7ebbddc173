// Stand-in of the payment providers' side: what each gateway stand-in answered per payment (declined unless a test approved), and the platform's stub payment provider.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;

namespace Server.Payments
{
    public class GatewayOutcome
    {
        public string Gateway;
        public int OrderId;
        public bool Paid;
        public string Message;
        public decimal Amount;
        public string Token;
        public string Mask;
        public long Time;
    }

    public class SavedCard
    {
        public string Id;
        public string Pan;
        public int ExpMonth;
        public int ExpYear;
        public bool Need3DS;
    }

    public class Gateways
    {
        private readonly Host _host;
        private readonly object _lock = new object();
        private readonly HashSet<string> _approved = new HashSet<string>();
        private bool _approveAll;
        private readonly Dictionary<int, GatewayOutcome> _outcomes = new Dictionary<int, GatewayOutcome>();

        /// <summary>
        /// Cards the gateways keep for later payments: Stripe customers, USAePay customer numbers,
        /// Payeezy and Best2Pay / stub provider tokens.
        /// </summary>
        private readonly Dictionary<string, SavedCard> _savedCards = new Dictionary<string, SavedCard>();

        public static readonly string[] Names = { "syvetor", "best2pay", "yandex", "stripe", "payeezy", "usaepay" };

        public Gateways(Host host)
        {
            _host = host;
        }

        public string Gate { get; set; }

        public static string NameOf(string gate)
        {
            switch (gate)
            {
                case "BEST2PAY":
                    return "best2pay";
                case "YANDEX_MONEY":
                    return "yandex";
                case "STRIPE":
                case "STRIPE_CONNECT":
                    return "stripe";
                case "PAYEEZY":
                    return "payeezy";
                case "USA_EPAY":
                    return "usaepay";
                default:
                    return "syvetor";
            }
        }

        public void SetApproval(string gateway, bool approve)
        {
            lock (_lock)
            {
                if (string.IsNullOrEmpty(gateway) || gateway == "all")
                {
                    _approveAll = approve;
                    if (!approve)
                    {
                        _approved.Clear();
                    }
                    return;
                }
                gateway = gateway.ToLowerInvariant();
                if (!Names.Contains(gateway))
                {
                    throw new ArgumentException("Unknown gateway " + gateway + " (one of " + string.Join(", ", Names) + ")");
                }
                if (approve)
                {
                    _approved.Add(gateway);
                }
                else
                {
                    _approved.Remove(gateway);
                }
            }
        }

        public bool Approves(string gateway)
        {
            lock (_lock)
            {
                return _approveAll || _approved.Contains(gateway);
            }
        }

        /// <summary>
        /// The gateway's answer to a charge: paid when a test approved this gateway, else declined
        /// with the gateway's own words.
        /// </summary>
        public GatewayOutcome Charge(string gateway, int orderId, decimal amount, string declineMessage, string token = null, string mask = null)
        {
            return Record(gateway, orderId, amount, Approves(gateway), declineMessage, token, mask);
        }

        /// <summary>
        /// A charge the gateway refuses whatever the approval (a wrong card).
        /// </summary>
        public GatewayOutcome Decline(string gateway, int orderId, decimal amount, string message)
        {
            return Record(gateway, orderId, amount, false, message, null, null);
        }

        private GatewayOutcome Record(string gateway, int orderId, decimal amount, bool paid, string declineMessage, string token, string mask)
        {
            var outcome = new GatewayOutcome
            {
                Gateway = gateway,
                OrderId = orderId,
                Amount = amount,
                Paid = paid,
                Token = token,
                Mask = mask,
                Time = State.Now
            };
            outcome.Message = outcome.Paid ? "Approved" : declineMessage;
            lock (_lock)
            {
                _outcomes[orderId] = outcome;
            }
            _host.Log(gateway + " " + (outcome.Paid ? "approved" : "declined") + " order " + orderId + " for " + amount.ToString("0.00", CultureInfo.InvariantCulture));
            return outcome;
        }

        public GatewayOutcome Outcome(int orderId)
        {
            lock (_lock)
            {
                GatewayOutcome outcome;
                return _outcomes.TryGetValue(orderId, out outcome) ? outcome : null;
            }
        }

        public string SaveCard(string prefix, string pan, int month, int year, bool need3DS = false)
        {
            lock (_lock)
            {
                var id = prefix + _host.State.RandomToken(8);
                _savedCards[id] = new SavedCard { Id = id, Pan = pan, ExpMonth = month, ExpYear = year, Need3DS = need3DS };
                return id;
            }
        }

        public void Put(string id, SavedCard card)
        {
            lock (_lock)
            {
                _savedCards[id] = card;
            }
        }

        public bool Knows(string id)
        {
            lock (_lock)
            {
                return id != null && _savedCards.ContainsKey(id);
            }
        }

        public SavedCard Saved(string id)
        {
            lock (_lock)
            {
                SavedCard card;
                return id != null && _savedCards.TryGetValue(id, out card) ? card : null;
            }
        }

        /// <summary>
        /// What is wrong with a card (null when it may be charged): Luhn checksum, expiry, code.
        /// </summary>
        public static string CardProblem(string pan, int month, int year, string cvc)
        {
            pan = X.Digits(pan);
            if (pan.Length < 12 || pan.Length > 19 || !Luhn(pan))
            {
                return "Your card number is incorrect.";
            }
            if (year < 100)
            {
                year += 2000;
            }
            var now = DateTime.UtcNow;
            if (month < 1 || month > 12 || year < now.Year || (year == now.Year && month < now.Month))
            {
                return "Your card has expired.";
            }
            if (cvc != null && (cvc.Length < 3 || cvc.Length > 4 || !cvc.All(char.IsDigit)))
            {
                return "Your card's security code is invalid.";
            }
            return null;
        }

        public static bool Luhn(string digits)
        {
            var sum = 0;
            var odd = false;
            for (int i = digits.Length - 1; i >= 0; i--)
            {
                var d = digits[i] - '0';
                if (odd)
                {
                    d *= 2;
                    if (d > 9)
                    {
                        d -= 9;
                    }
                }
                sum += d;
                odd = !odd;
            }
            return sum % 10 == 0;
        }

        public static string Mask(string pan)
        {
            pan = X.Digits(pan);
            return pan.Length < 8 ? "0000 ****** 0000" : pan.Substring(0, 4) + " ****** " + pan.Substring(pan.Length - 4);
        }

        /// <summary>
        /// A payment with a card the payment server keeps: the server charges it through the
        /// card's gateway itself.
        /// </summary>
        public GatewayOutcome ChargeSaved(string gate, BoundCard card, decimal amount, int orderId)
        {
            var gateway = NameOf(card == null ? gate : card.Gate);
            var saved = card == null ? null : Saved(card.Token);
            if (card == null || saved == null)
            {
                return Charge(gateway, orderId, amount, "The saved card is unknown to the bank");
            }
            switch (gateway)
            {
                case "stripe":
                    return Charge(gateway, orderId, amount, "Your card was declined.");
                case "usaepay":
                    return Charge(gateway, orderId, amount, "Card Declined (00)");
                case "payeezy":
                    return Charge(gateway, orderId, amount, "Transaction declined: Do Not Honor");
                default:
                    return Charge(gateway, orderId, amount, "Payment declined by the bank");
            }
        }

        /// <summary>
        /// POST /PaymentProcessing/stub-payment-provider?sector=..&amp;id=..&amp;action=pay&amp;amount=..: the
        /// platform's own stub provider (gate SYVETOR); it takes the request (200) and remembers
        /// whether the bank paid, which the payment status then reports.
        /// </summary>
        public void HandleStubProvider(Exchange exchange)
        {
            var values = exchange.QueryValues;
            var orderId = X.Int(Exchange.Get(values, "id"));
            var payment = _host.PaymentServer.ByGateOrder(orderId);
            if (payment == null || Exchange.Get(values, "signature") != payment.Signature || Exchange.Get(values, "action") != "pay")
            {
                exchange.Text("Bad payment request", "text/plain; charset=utf-8", 400);
                return;
            }
            var amount = Exchange.ParseAmount(Exchange.Get(values, "amount"));
            if (amount != payment.Amount)
            {
                exchange.Text("Wrong amount", "text/plain; charset=utf-8", 400);
                return;
            }
            string token = null;
            string mask;
            string problem;
            if (Exchange.Get(values, "get_token") == "1")
            {
                var pan = Exchange.Get(values, "pan");
                problem = CardProblem(pan, X.Int(Exchange.Get(values, "month")), X.Int(Exchange.Get(values, "year")), Exchange.Get(values, "cvc"));
                mask = Mask(pan);
                if (problem == null)
                {
                    token = SaveCard("stub", X.Digits(pan), X.Int(Exchange.Get(values, "month")), X.Int(Exchange.Get(values, "year")));
                }
            }
            else
            {
                var saved = Saved(Exchange.Get(values, "token"));
                problem = saved == null ? "Unknown card token" : null;
                mask = saved == null ? null : Mask(saved.Pan);
                token = saved == null ? null : saved.Id;
            }
            var outcome = problem != null ? Decline("syvetor", orderId, amount, problem) : Charge("syvetor", orderId, amount, "Payment declined by the bank", token, mask);
            exchange.Html("<html><body>" + WebUtility.HtmlEncode(outcome.Paid ? "Payment accepted" : outcome.Message) + "</body></html>");
        }
    }
}
