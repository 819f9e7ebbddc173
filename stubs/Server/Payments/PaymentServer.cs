// Stand-in of the partner platform's payment-processing server (/pps/API/1.0/{type}): gates, bound cards, payment intents and their status from the gateway stand-ins.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Server.Seed;

namespace Server.Payments
{
    public class PaymentServer
    {
        private readonly Host _host;

        public PaymentServer(Host host)
        {
            _host = host;
        }

        private Catalogue Catalogue { get { return _host.Catalogue; } }
        private State State { get { return _host.State; } }
        private Gateways Gateways { get { return _host.Gateways; } }

        public Payment ByGateOrder(int gateOrderId)
        {
            lock (State.Lock)
            {
                return State.Payments.FirstOrDefault(payment => payment.GateOrderId == gateOrderId);
            }
        }

        public void Handle(Exchange exchange)
        {
            var segments = exchange.Segments;
            var type = segments.Length > 0 ? segments[segments.Length - 1] : "";
            bool encrypted;
            string reply;
            try
            {
                var request = X.Parse(Transport.ReadBody(exchange, out encrypted));
                lock (State.Lock)
                {
                    reply = X.Write(Answer(type, request));
                }
            }
            catch (Exception e)
            {
                _host.Log("payment server cannot answer " + type + ": " + e.Message);
                exchange.Text("Bad request: " + e.Message, "text/plain; charset=utf-8", 400);
                return;
            }
            Transport.Reply(exchange, reply, encrypted);
        }

        private static XElement Result(string status, string message, params object[] content)
        {
            return new XElement("result", X.A("status", status), content, X.T("message", message ?? ""));
        }

        private XElement Answer(string type, XElement request)
        {
            var client = State.Client(X.Attr(request, "client-login"));
            if (client == null || X.Int(X.Attr(request, "public-client-id"), -1) != client.PublicId)
            {
                return type == "get-bound-bank-cards"
                    ? new XElement("bound-bank-cards", X.A("status", "NOT_ALLOWED"))
                    : type == "get-payment-gate" ? new XElement("payment-gate", X.A("status", "NOT_ALLOWED"))
                    : Result("NOT_ALLOWED", "Unknown client", X.A("payment-id", 0), X.A("bank-card-id", 0));
            }
            switch (type)
            {
                case "get-payment-gate":
                    return PaymentGate();
                case "get-bound-bank-cards":
                    return new XElement("bound-bank-cards", State.BankCards.Where(card => card.ClientId == client.Id && card.Confirmed && !card.Forgotten && Gateways.NameOf(card.Gate) == Gateways.NameOf(Gateways.Gate))
                        .Select(card => new XElement("bank-card", X.A("bank-card-id", card.Id), X.A("card-mask", card.Mask), X.A("token", card.Token),
                            X.A("token-status", card.Need3DS ? "NEED_3DS" : "NO_NEED_3DS"))));
                case "forget-bank-card":
                    return ForgetCard(client, request);
                case "save-bank-card":
                    return SaveCard(client, request);
                case "payment-intent":
                    return Intent(client, request);
                case "get-payment-status":
                    return Status(client, request);
                default:
                    return Result("NOT_ALLOWED", "Unknown request " + type, X.A("payment-id", 0));
            }
        }

        /// <summary>
        /// &lt;payment-gate gate="STRIPE" secret-api-key=".."/&gt;, &lt;payment-gate gate="USA_EPAY" api-url=".."
        /// source-key=".." pin=".."/&gt;, or only the gate's name.
        /// </summary>
        private XElement PaymentGate()
        {
            var p = Catalogue.Payments;
            var element = new XElement("payment-gate", X.A("gate", Gateways.Gate));
            if (Gateways.Gate == "STRIPE" || Gateways.Gate == "STRIPE_CONNECT")
            {
                element.Add(X.A("secret-api-key", p.StripeSecretKey));
            }
            else if (Gateways.Gate == "USA_EPAY")
            {
                element.Add(X.A("api-url", p.UsaEpayUrl), X.A("source-key", p.UsaEpaySourceKey), X.A("pin", p.UsaEpayPin));
            }
            return element;
        }

        private XElement ForgetCard(Client client, XElement request)
        {
            var id = X.Int(X.Attr(request.Element("bank-card"), "bank-card-id"));
            var card = State.BankCards.FirstOrDefault(c => c.Id == id && !c.Forgotten);
            if (card == null || card.ClientId != client.Id)
            {
                return Result("NOT_ALLOWED", R(client, "CARD_NOT_YOURS"));
            }
            card.Forgotten = true;
            _host.Log(client + " removed card " + card.Mask);
            return Result("SUCCEEDED", R(client, "CARD_REMOVED"));
        }

        /// <summary>
        /// A card the app saved with the gateway itself (Stripe customer, USAePay customer number,
        /// wallet token): kept when the gateway knows it.
        /// </summary>
        private XElement SaveCard(Client client, XElement request)
        {
            var element = request.Element("bank-card");
            var token = X.Attr(element, "token");
            var saved = Gateways.Saved(token);
            var wallet = token != null && token.StartsWith("tok_");
            if (saved == null && !wallet)
            {
                return Result("NOT_ALLOWED", R(client, "CARD_UNKNOWN_TO_BANK"), X.A("bank-card-id", 0));
            }
            var existing = State.BankCards.FirstOrDefault(card => card.ClientId == client.Id && card.Token == token && !card.Forgotten);
            if (existing == null)
            {
                existing = new BoundCard
                {
                    Id = State.NewBankCardId(),
                    ClientId = client.Id,
                    Gate = Gateways.Gate,
                    Token = token,
                    Mask = saved == null ? X.Attr(element, "masked-pan") : Gateways.Mask(saved.Pan)
                };
                State.BankCards.Add(existing);
            }
            return Result("SUCCEEDED", "", X.A("bank-card-id", existing.Id));
        }

        private string R(Client client, string key, params object[] args)
        {
            return _host.Loyalty.R(client, key, args);
        }

        private string Signature(int orderId, decimal amount)
        {
            using (var sha = SHA256.Create())
            {
                var text = Catalogue.Payments.SectorId + "|" + orderId + "|" + X.Money(amount) + "|" + Catalogue.Payments.CurrencyId + "|" + Catalogue.PartnerId;
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text)).Take(16).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// payment-intent: checks what is paid for (its sum against the order, bill, certificate or
        /// donation purpose) and opens a payment with the gate's data for the phone.
        /// </summary>
        private XElement Intent(Client client, XElement request)
        {
            var amount = X.Dec(request.Element("purchase-amount") == null ? null : request.Element("purchase-amount").Value);
            var fee = X.Dec(request.Element("fee") == null ? null : request.Element("fee").Value);
            var cardId = X.Int(request.Element("bank-card-id") == null ? null : request.Element("bank-card-id").Value);
            var handler = request.Elements().FirstOrDefault(e => e.Name.LocalName != "bank-card-id" && e.Name.LocalName != "handler-type"
                && e.Name.LocalName != "purchase-amount" && e.Name.LocalName != "fee");
            var handlerType = request.Element("handler-type") == null ? "" : request.Element("handler-type").Value;
            if (amount <= 0 || amount < Catalogue.Payments.MinAmount)
            {
                return Result("NOT_ALLOWED", R(client, "PAYMENT_WRONG_SUM"), X.A("payment-id", 0));
            }
            if (cardId != 0 && !State.BankCards.Any(card => card.Id == cardId && card.ClientId == client.Id && !card.Forgotten))
            {
                return Result("NOT_ALLOWED", R(client, "CARD_NOT_YOURS"), X.A("payment-id", 0));
            }
            var problem = CheckHandler(client, handler, amount);
            if (problem != null)
            {
                _host.Log("payment intent of " + client + " refused: " + problem);
                return Result("NOT_ALLOWED", problem, X.A("payment-id", 0));
            }
            var payment = new Payment
            {
                Id = State.NewPaymentId(),
                GateOrderId = State.NewGateOrderId(),
                ClientId = client.Id,
                Gate = Gateways.Gate,
                Amount = amount,
                Fee = fee,
                HandlerType = handlerType,
                Handler = handler,
                BankCardId = cardId,
                Created = State.Now
            };
            payment.Signature = Signature(payment.GateOrderId, amount);
            State.Payments.Add(payment);
            _host.Log(client + " opened payment " + payment.Id + " (" + payment.Gate + ", order " + payment.GateOrderId + ") for " + X.Money(amount)
                      + " (" + (handler == null ? handlerType : handler.Name.LocalName) + ")");
            return Result("SUCCEEDED", "", X.A("payment-id", payment.Id), PaymentInfo(client, payment));
        }

        private XElement PaymentInfo(Client client, Payment payment)
        {
            var p = Catalogue.Payments;
            var info = new XElement("payment-info", X.A("capture", p.Capture));
            switch (payment.Gate)
            {
                case "BEST2PAY":
                case "SYVETOR":
                    info.Add(new XElement("currency-id", p.CurrencyId), new XElement("sector-id", p.SectorId), new XElement("signature", payment.Signature),
                        new XElement("order-id", payment.GateOrderId));
                    break;
                case "YANDEX_MONEY":
                    info.Add(new XElement("shop-id", p.YandexShopId), new XElement("scid", p.YandexScid), new XElement("customer-number", client.PublicId),
                        new XElement("payment-type", p.YandexPaymentType), new XElement("order-number", payment.GateOrderId));
                    break;
                case "STRIPE":
                case "STRIPE_CONNECT":
                    // This publishable key is built from the partner id with a pk_test_ prefix;
                    // Stripe issues its publishable keys per account, so a real key has no such
                    // form.
                    info.Add(new XElement("currency", p.Currency.ToLowerInvariant()), new XElement("api-key", "pk_test_" + Catalogue.PartnerId),
                        new XElement("order-id", payment.GateOrderId), new XElement("customer-number", client.PublicId));
                    break;
                case "PAYEEZY":
                    info.Add(new XElement("url", p.PayeezyUrl), new XElement("api-key", p.PayeezyApiKey), new XElement("api-secret", p.PayeezyApiSecret),
                        new XElement("merchant-token", p.PayeezyMerchantToken), new XElement("js-security-key", p.PayeezyJsSecurityKey),
                        new XElement("ta-token", p.PayeezyTaToken), new XElement("currency", p.Currency), new XElement("order-id", payment.GateOrderId),
                        new XElement("customer-number", client.PublicId));
                    break;
                default:
                    info.Add(new XElement("order-id", payment.GateOrderId));
                    break;
            }
            return info;
        }

        private static string Child(XElement element, string name)
        {
            var child = element == null ? null : element.Element(name);
            return child == null ? null : child.Value;
        }

        /// <summary>
        /// Null when the handler names something of the client's that can be paid with this sum,
        /// else the reason.
        /// </summary>
        private string CheckHandler(Client client, XElement handler, decimal amount)
        {
            if (handler == null)
            {
                return R(client, "PAYMENT_NOTHING");
            }
            var sum = X.Dec(Child(handler, "purchase-amount"));
            switch (handler.Name.LocalName)
            {
                case "delivery-order":
                    var orderId = X.Int(Child(handler, "order-id"));
                    if (Child(handler, "sales-outlet-id") != null)
                    {
                        var doOrder = State.DoOrders.FirstOrDefault(order => order.Id == orderId && order.ClientId == client.Id);
                        if (doOrder == null || doOrder.State != "ACTIVE")
                        {
                            return R(client, "PAYMENT_UNKNOWN_ORDER");
                        }
                        if (doOrder.Paid)
                        {
                            return R(client, "PAYMENT_ALREADY_PAID");
                        }
                        return Math.Abs(doOrder.Total - amount) > 0.01m ? R(client, "PAYMENT_WRONG_SUM") : null;
                    }
                    var delivery = State.DeliveryOrders.FirstOrDefault(order => order.Id == orderId && order.ClientId == client.Id);
                    if (delivery == null)
                    {
                        return R(client, "PAYMENT_UNKNOWN_ORDER");
                    }
                    if (delivery.Paid)
                    {
                        return R(client, "PAYMENT_ALREADY_PAID");
                    }
                    var total = (decimal)delivery.Total / Math.Max(1, Catalogue.Partner.Multiplier);
                    return Math.Abs(total - amount) > 0.01m ? R(client, "PAYMENT_WRONG_SUM") : null;
                case "certificate":
                    var item = Catalogue.GiftCertificates.Items.FirstOrDefault(i => i.Id == X.Int(Child(handler, "certificate-id")));
                    if (item == null || !Catalogue.GiftCertificates.Images.Any(image => image.Id == X.Int(Child(handler, "certificate-image-id"))))
                    {
                        return R(client, "CERTIFICATE_UNKNOWN");
                    }
                    if (!(Child(handler, "delivery-email") ?? "").Contains("@"))
                    {
                        return R(client, "CERTIFICATE_EMAIL");
                    }
                    return Math.Abs(item.Price - amount) > 0.01m ? R(client, "PAYMENT_WRONG_SUM") : null;
                case "public-utilities":
                    var number = Child(handler, "personal-account");
                    var bill = Catalogue.Bills.FirstOrDefault(b => b.Number == number && b.TechName == Child(handler, "tech-name"));
                    if (bill == null)
                    {
                        return R(client, "PAYMENT_UNKNOWN_BILL");
                    }
                    var due = _host.Loyalty.BillDue(client, bill);
                    if (due <= 0)
                    {
                        return R(client, "PAYMENT_ALREADY_PAID");
                    }
                    return (bill.Editable ? sum > due + 0.01m : Math.Abs(sum - due) > 0.01m) ? R(client, "PAYMENT_WRONG_SUM") : null;
                case "donation":
                    var purpose = X.Int(Child(handler, "payment-purpose-id"));
                    var known = Catalogue.AllCards().Where(card => card.Type == "make-payment").Any(card => card.Purposes.Any(p => p.Id == purpose));
                    return known ? (sum <= 0 ? R(client, "PAYMENT_WRONG_SUM") : null) : R(client, "PAYMENT_UNKNOWN_PURPOSE");
                case "nv-service-order":
                    return string.IsNullOrWhiteSpace(Child(handler, "account-number")) || sum <= 0 ? R(client, "PAYMENT_UNKNOWN_ORDER") : null;
                default:
                    return R(client, "PAYMENT_NOTHING");
            }
        }

        /// <summary>
        /// get-payment-status: what the payment's gateway answered; a card the server keeps is
        /// charged here. A successful payment pays its order, bill, certificate or donation.
        /// </summary>
        private XElement Status(Client client, XElement request)
        {
            var id = X.Int(Child(request, "payment-id"));
            var remember = X.Bool(Child(request, "remember-bank-card"));
            var payment = State.Payments.FirstOrDefault(p => p.Id == id && p.ClientId == client.Id);
            if (payment == null)
            {
                return Result("ERROR", R(client, "PAYMENT_UNKNOWN"));
            }
            if (payment.Status == "IN_PROGRESS")
            {
                var outcome = Gateways.Outcome(payment.GateOrderId);
                var card = State.BankCards.FirstOrDefault(c => c.Id == payment.BankCardId);
                if (outcome == null && (card != null || payment.Gate == "STRIPE_CONNECT" || payment.Gate == "USA_EPAY"))
                {
                    outcome = Gateways.ChargeSaved(payment.Gate, card, payment.Amount + payment.Fee, payment.GateOrderId);
                }
                if (outcome != null)
                {
                    payment.Status = outcome.Paid ? "SUCCEEDED" : "NOT_ALLOWED";
                    payment.Message = outcome.Paid ? R(client, "PAYMENT_DONE", _host.Loyalty.Money(payment.Amount)) : outcome.Message;
                    if (outcome.Paid)
                    {
                        Apply(client, payment);
                        KeepCard(client, payment, card, outcome, remember);
                    }
                    _host.Log("payment " + payment.Id + " of " + client + ": " + payment.Status + " " + payment.Message);
                }
            }
            var order = OrderIdOf(payment);
            return Result(payment.Status, payment.Message, X.A("order-id", order), new XElement("order-id", order));
        }

        private int OrderIdOf(Payment payment)
        {
            var order = Child(payment.Handler, "order-id");
            return order == null ? payment.GateOrderId : X.Int(order);
        }

        private void KeepCard(Client client, Payment payment, BoundCard card, GatewayOutcome outcome, bool remember)
        {
            if (card != null)
            {
                if (remember)
                {
                    card.Confirmed = true;
                }
                else if (!card.Confirmed)
                {
                    card.Forgotten = true;
                }
                return;
            }
            if (remember && outcome.Token != null && !State.BankCards.Any(c => c.ClientId == client.Id && c.Token == outcome.Token))
            {
                var saved = Gateways.Saved(outcome.Token);
                State.BankCards.Add(new BoundCard
                {
                    Id = State.NewBankCardId(),
                    ClientId = client.Id,
                    Gate = payment.Gate,
                    Token = outcome.Token,
                    Mask = outcome.Mask,
                    Need3DS = saved != null && saved.Need3DS,
                    Confirmed = true
                });
            }
        }

        /// <summary>
        /// What a paid payment pays for.
        /// </summary>
        private void Apply(Client client, Payment payment)
        {
            if (payment.Applied)
            {
                return;
            }
            payment.Applied = true;
            var handler = payment.Handler;
            switch (handler.Name.LocalName)
            {
                case "delivery-order":
                    var orderId = X.Int(Child(handler, "order-id"));
                    if (Child(handler, "sales-outlet-id") != null)
                    {
                        _host.DigitalOrdering.OnPaid(orderId);
                    }
                    else
                    {
                        var order = State.DeliveryOrders.FirstOrDefault(o => o.Id == orderId);
                        if (order != null)
                        {
                            order.Paid = true;
                            order.Status = "accepted";
                        }
                    }
                    break;
                case "certificate":
                    var item = Catalogue.GiftCertificates.Items.First(i => i.Id == X.Int(Child(handler, "certificate-id")));
                    var email = Child(handler, "delivery-email");
                    var certificate = State.Certificates.FirstOrDefault(c => c.ClientId == client.Id && c.ItemId == item.Id && !c.Paid && c.Email == email)
                                      ?? new CertificateOrder { Id = State.NewCertificateId(), ClientId = client.Id, ItemId = item.Id, Email = email, Amount = item.Price, Time = State.Now };
                    if (!State.Certificates.Contains(certificate))
                    {
                        State.Certificates.Add(certificate);
                    }
                    certificate.ImageId = X.Int(Child(handler, "certificate-image-id"));
                    certificate.Paid = true;
                    certificate.Code = State.RandomDigits(4) + "-" + State.RandomDigits(4) + "-" + State.RandomDigits(4);
                    var mail = new Mail { To = email, Subject = item.Name, Text = R(client, "CERTIFICATE_MAIL", item.Name, certificate.Code), Time = State.Now };
                    State.Mails.Add(mail);
                    Console.WriteLine("[mail] to " + mail.To + ": " + mail.Text);
                    break;
                case "public-utilities":
                    State.BillPayments.Add(new BillPayment { ClientId = client.Id, BillNumber = Child(handler, "personal-account"), Amount = X.Dec(Child(handler, "purchase-amount")), Time = State.Now });
                    break;
                case "donation":
                    State.Donations.Add(new Donation { ClientId = client.Id, PurposeId = X.Int(Child(handler, "payment-purpose-id")), Source = Child(handler, "payment-source"), Amount = X.Dec(Child(handler, "purchase-amount")), Time = State.Now });
                    break;
                case "nv-service-order":
                    State.Donations.Add(new Donation { ClientId = client.Id, PurposeId = X.Int(Child(handler, "order-id")), Source = "nv-service:" + Child(handler, "account-number"), Amount = X.Dec(Child(handler, "purchase-amount")), Time = State.Now });
                    break;
            }
        }
    }
}
