// Stand-in of the loyalty server's validation codes: issuing them, and recording their use (reported by the app in sync, or scanned at the cashier's terminal).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Server.Seed;

namespace Server.Loyalty
{
    public class CashierResult
    {
        public bool Accepted;
        public string Message;
        public int PublicId;
        public string Type;
        public int CardId;
        public int PointsChange;
        public int Points;
    }

    public class Validation
    {
        private readonly Host _host;
        private readonly LoyaltyServer _loyalty;

        public Validation(Host host, LoyaltyServer loyalty)
        {
            _host = host;
            _loyalty = loyalty;
        }

        private Catalogue Catalogue { get { return _host.Catalogue; } }
        private State State { get { return _host.State; } }

        private IssuedCode Issue(Client client, string type, int cardId)
        {
            var code = new IssuedCode
            {
                ClientCouponId = State.NewCouponId(),
                GenerationTimestamp = State.Now,
                ServerId = State.ServerId,
                CardId = cardId,
                Type = type,
                ClientId = client.Id
            };
            State.Codes[code.ClientCouponId] = code;
            return code;
        }

        /// <summary>
        /// The unused offline codes of a loyalty card, topped up to the catalogue's count.
        /// </summary>
        public List<IssuedCode> LoyaltyPool(Client client, string type, int cardId)
        {
            List<IssuedCode> pool;
            if (!client.LoyaltyCodes.TryGetValue(cardId, out pool))
            {
                pool = new List<IssuedCode>();
                client.LoyaltyCodes[cardId] = pool;
            }
            pool.RemoveAll(code => code.Used);
            while (pool.Count < Math.Max(1, Catalogue.ValidationCodesPerCard))
            {
                pool.Add(Issue(client, type, cardId));
            }
            return pool;
        }

        /// <summary>
        /// The present's current code; a used one is replaced (the card's version for the client
        /// changes with it).
        /// </summary>
        public IssuedCode PresentCode(Client client, SeedCard card)
        {
            IssuedCode code;
            if (client.PresentCodes.TryGetValue(card.Id, out code) && !code.Used)
            {
                return code;
            }
            if (code != null)
            {
                int revision;
                client.Revision.TryGetValue(card.Id, out revision);
                client.Revision[card.Id] = revision + 1;
            }
            code = Issue(client, "present", card.Id);
            client.PresentCodes[card.Id] = code;
            return code;
        }

        /// <summary>
        /// The 8-digit code a cashier can type instead of scanning.
        /// </summary>
        public string DigitalCode(IssuedCode code)
        {
            if (code.DigitalCode == null)
            {
                string digits;
                do
                {
                    digits = State.RandomDigits(8);
                }
                while (State.DigitalCodes.ContainsKey(digits));
                code.DigitalCode = digits;
                State.DigitalCodes[digits] = code;
            }
            return code.DigitalCode;
        }

        private class QrPayload
        {
            public string Type;
            public int PublicId;
            public int CardId;
            public int ClientCouponId;
            public int ServerId;
            public long GenerationTimestamp;
            public int Amount;
        }

        private QrPayload ParseQr(string qr)
        {
            var text = (qr ?? "").Trim();
            var prefix = Catalogue.Partner.QrCodePrefix ?? "";
            if (prefix.Length > 0 && text.StartsWith(prefix))
            {
                text = text.Substring(prefix.Length);
            }
            var parts = text.Split(':');
            if (parts.Length < 7)
            {
                return null;
            }
            return new QrPayload
            {
                Type = parts[0],
                PublicId = X.Int(parts[1]),
                CardId = X.Int(parts[2]),
                ClientCouponId = X.Int(parts[3]),
                ServerId = X.Int(parts[4]),
                GenerationTimestamp = X.Long(parts[5]),
                Amount = X.Int(parts[6])
            };
        }

        public string DigitalCodeFor(Client client, string qr)
        {
            var payload = ParseQr(qr);
            IssuedCode code;
            if (payload == null || !State.Codes.TryGetValue(payload.ClientCouponId, out code) || code.ClientId != client.Id
                || code.CardId != payload.CardId || code.Type != payload.Type)
            {
                throw new LoyaltyServer.ServerError("bad-request", "Unknown validation code");
            }
            if (code.Used && !code.Use.AwaitingAmount)
            {
                throw new LoyaltyServer.ServerError("bad-request", "The validation code is used");
            }
            return DigitalCode(code);
        }

        /// <summary>
        /// One use the app reports in sync; the answer is its &lt;use&gt; line of the reply.
        /// </summary>
        public XElement RecordFromApp(Client client, XElement use)
        {
            var type = X.Attr(use, "type");
            var cardId = X.Int(X.Attr(use, "card-id"));
            var clientTimestamp = X.Long(X.Attr(use, "client-timestamp"));
            var couponId = X.Int(X.Attr(use, "client-coupon-id"));
            var record = new UseRecord
            {
                Type = type,
                CardId = cardId,
                ClientTimestamp = clientTimestamp,
                ClientCouponId = couponId,
                PurchaseAmount = X.Int(X.Attr(use, "purchase-amount")),
                PointsAmount = X.Int(X.Attr(use, "points-amount")),
                MulticodeCount = X.Int(X.Attr(use, "multicode-count")),
                Remote = X.Bool(X.Attr(use, "remote")),
                Source = "app",
                Time = State.Now
            };
            IssuedCode code;
            if (!State.Codes.TryGetValue(couponId, out code) || code.ClientId != client.Id || code.CardId != cardId || code.Type != type)
            {
                record.ErrorCause = _loyalty.R(client, "USE_UNKNOWN_CODE");
                client.Uses.Add(record);
            }
            else if (code.Used)
            {
                // The cashier scanned it first, or the app sends the same use again.
                if (code.Use.Source == "cashier" || code.Use.ClientTimestamp == clientTimestamp)
                {
                    record = code.Use;
                    record.ClientTimestamp = clientTimestamp;
                }
                else
                {
                    record.ErrorCause = _loyalty.R(client, "USE_CODE_USED");
                    client.Uses.Add(record);
                }
            }
            else
            {
                Apply(client, code, record);
            }
            var element = new XElement("use", X.A("type", type ?? "present"), X.A("card-id", cardId), X.A("accepted", record.Accepted), X.A("client-timestamp", clientTimestamp));
            if (!record.Accepted && record.ErrorCause != null)
            {
                element.Add(X.T("error-cause", record.ErrorCause));
            }
            return element;
        }

        /// <summary>
        /// The cashier's terminal: a QR payload the app shows, or an 8-digit code.
        /// </summary>
        public CashierResult CashierScan(string qrOrDigitalCode, int amount)
        {
            lock (State.Lock)
            {
                var text = (qrOrDigitalCode ?? "").Trim();
                IssuedCode code = null;
                QrPayload payload = null;
                if (text.Length > 0 && text.All(char.IsDigit))
                {
                    State.DigitalCodes.TryGetValue(text, out code);
                }
                else
                {
                    payload = ParseQr(text);
                    if (payload != null)
                    {
                        State.Codes.TryGetValue(payload.ClientCouponId, out code);
                    }
                }
                var client = code == null ? null : State.Client(code.ClientId);
                if (code == null || client == null || (payload != null && (payload.PublicId != client.PublicId || payload.CardId != code.CardId || payload.Type != code.Type)))
                {
                    return new CashierResult { Accepted = false, Message = "Unknown code" };
                }
                var result = new CashierResult { PublicId = client.PublicId, Type = code.Type, CardId = code.CardId };
                if (code.Used && code.Use.AwaitingAmount && amount > 0)
                {
                    code.Use.AwaitingAmount = false;
                    code.Use.PurchaseAmount = amount;
                    client.Visits--;
                    ApplyBonusCard(client, code.Use);
                    result.Accepted = code.Use.Accepted;
                    result.Message = code.Use.Accepted ? "Accepted" : code.Use.ErrorCause;
                    result.PointsChange = code.Use.PointsChange;
                    result.Points = client.Points;
                    return result;
                }
                if (code.Used)
                {
                    result.Message = _loyalty.R(client, "USE_CODE_USED");
                    result.Points = client.Points;
                    return result;
                }
                var purchase = payload != null && payload.Amount > 0 ? payload.Amount : amount;
                var record = new UseRecord
                {
                    Type = code.Type,
                    CardId = code.CardId,
                    ClientCouponId = code.ClientCouponId,
                    PurchaseAmount = purchase,
                    Source = "cashier",
                    Time = State.Now
                };
                if (code.Type == "pay-with-points-card" && Catalogue.PayWithPointsCard != null)
                {
                    var card = Catalogue.PayWithPointsCard;
                    var covering = card.Rate <= 0 ? 0 : (int)Math.Floor(purchase / (decimal)Math.Max(1, card.Multiplier) / card.Rate);
                    record.PointsAmount = Math.Min(client.Points, covering);
                }
                Apply(client, code, record);
                result.Accepted = record.Accepted;
                result.Message = record.Accepted ? "Accepted" : record.ErrorCause;
                result.PointsChange = record.PointsChange;
                result.Points = client.Points;
                _host.Log("cashier scanned " + code.Type + " " + code.CardId + " of " + client + ": " + result.Message);
                return result;
            }
        }

        /// <summary>
        /// Records the first use of a code: a bonus-card purchase earns points, a present or a
        /// payment with points takes them; the card is refused when the rules do not allow it.
        /// </summary>
        private void Apply(Client client, IssuedCode code, UseRecord record)
        {
            record.Accepted = false;
            switch (code.Type)
            {
                case "bonuscard":
                    ApplyBonusCard(client, record);
                    break;
                case "discountcard":
                    client.Visits++;
                    record.Accepted = true;
                    break;
                case "pay-with-points-card":
                    ApplyPayWithPoints(client, record);
                    break;
                case "present":
                    ApplyPresent(client, record);
                    break;
                default:
                    record.ErrorCause = _loyalty.R(client, "USE_UNKNOWN_CODE");
                    break;
            }
            code.Use = record;
            client.Uses.Add(record);
            if (record.Accepted)
            {
                _host.Log(client + " used " + code.Type + " " + code.CardId + " (" + record.Source + "): points " + (record.PointsChange >= 0 ? "+" : "") + record.PointsChange + " = " + client.Points);
            }
        }

        private void ApplyBonusCard(Client client, UseRecord record)
        {
            var card = Catalogue.BonusCard;
            if (record.PurchaseAmount == 0 && record.Source == "app")
            {
                // The sum is entered at the cashier's terminal (multicode orders); the points come
                // when it scans the code.
                client.Visits++;
                record.AwaitingAmount = true;
                record.Accepted = true;
                return;
            }
            if (record.PurchaseAmount < card.Min || record.PurchaseAmount > card.Max)
            {
                record.ErrorCause = _loyalty.R(client, "USE_WRONG_SUM");
                return;
            }
            var points = (int)((long)record.PurchaseAmount * card.PointsPercent / 100 / Math.Max(1, card.Multiplier));
            client.Points += points;
            client.Visits++;
            record.PointsChange = points;
            record.Accepted = true;
            client.Outbox.Add(new OutMessage
            {
                Type = "text-with-points",
                Text = _loyalty.R(client, "BONUS_POINTS", points, _loyalty.MinorMoney(record.PurchaseAmount * Math.Max(1, Catalogue.Partner.Multiplier) / Math.Max(1, card.Multiplier))),
                Points = points,
                PointsString = _loyalty.R(client, "POINTS_WORD")
            });
            if (client.InvitedBy != 0 && !client.InviterRewarded)
            {
                client.InviterRewarded = true;
                var inviter = State.ClientByPublicId(client.InvitedBy);
                if (inviter != null)
                {
                    inviter.Points += Catalogue.Promo.InviterPoints;
                    inviter.Outbox.Add(new OutMessage
                    {
                        Type = "text-with-points",
                        Text = _loyalty.R(inviter, "INVITER_POINTS", Catalogue.Promo.InviterPoints),
                        Points = Catalogue.Promo.InviterPoints,
                        PointsString = _loyalty.R(inviter, "POINTS_WORD")
                    });
                }
            }
        }

        private void ApplyPayWithPoints(Client client, UseRecord record)
        {
            var card = Catalogue.PayWithPointsCard;
            var points = record.PointsAmount;
            if (points <= 0 || points > client.Points)
            {
                record.ErrorCause = _loyalty.R(client, "USE_NOT_ENOUGH_POINTS");
                return;
            }
            if (record.PurchaseAmount < card.Min || record.PurchaseAmount > card.Max
                || points * card.Rate > (decimal)record.PurchaseAmount / Math.Max(1, card.Multiplier) + 0.001m)
            {
                record.ErrorCause = _loyalty.R(client, "USE_WRONG_SUM");
                return;
            }
            client.Points -= points;
            client.Visits++;
            record.PointsChange = -points;
            record.Accepted = true;
        }

        private void ApplyPresent(Client client, UseRecord record)
        {
            var card = Catalogue.Card(record.CardId);
            if (card == null || card.Type != "present" || _loyalty.Cards.Target(client, card) == null)
            {
                record.ErrorCause = _loyalty.R(client, "USE_UNKNOWN_CODE");
                return;
            }
            if (card.UnableReason != null)
            {
                record.ErrorCause = card.UnableReason;
                return;
            }
            var price = card.Price * Math.Max(1, record.MulticodeCount);
            if (client.Points < price)
            {
                record.ErrorCause = _loyalty.R(client, "USE_NOT_ENOUGH_POINTS");
                return;
            }
            client.Points -= price;
            record.PointsChange = -price;
            record.Accepted = true;
            if (card.OneTime || card.Welcome || card.Birthday)
            {
                client.UsedOnce.Add(card.Id);
            }
            if (card.MoveToHiddenAfterUse ?? true)
            {
                client.Placement[card.Id] = false;
            }
        }
    }
}
