// Stand-in controls for tests and the person at the console (/admin/...): switches of the stand-ins, the cashier's terminal, the restaurant's order screen, and readings of the state.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Server.Outside;

namespace Server
{
    internal class Admin
    {
        private readonly Host _host;

        public Admin(Host host)
        {
            _host = host;
        }

        private static bool Flag(Exchange exchange, string name = "value")
        {
            var value = exchange.Q(name);
            return value == null || X.Bool(value, value == "1");
        }

        public void Handle(Exchange exchange)
        {
            var path = string.Join("/", exchange.Segments.Skip(1));
            var state = _host.State;
            try
            {
                switch (path)
                {
                    case "clients":
                        lock (state.Lock)
                        {
                            exchange.Json(new JArray(state.Clients.Values.Select(ClientJson)));
                        }
                        return;
                    case "client":
                        lock (state.Lock)
                        {
                            var client = state.ClientByPublicId(X.Int(exchange.Q("public-id"))) ?? state.Client(exchange.Q("id"));
                            if (client == null)
                            {
                                exchange.Json(new JObject { ["error"] = "no such client" }, 404);
                                return;
                            }
                            var json = ClientJson(client);
                            json["uses"] = new JArray(client.Uses.Select(use => new JObject { ["type"] = use.Type, ["card"] = use.CardId, ["accepted"] = use.Accepted, ["points"] = use.PointsChange, ["source"] = use.Source, ["error"] = use.ErrorCause }));
                            json["feedbacks"] = new JArray(client.Feedbacks.Select(f => new JObject { ["grade"] = f.Grade, ["text"] = f.Text, ["type"] = f.Type }));
                            json["likes"] = new JArray(client.Likes.Select(l => new JObject { ["network"] = l.Network, ["card"] = l.CardId }));
                            json["posts"] = new JArray(client.Posts.Select(p => new JObject { ["network"] = p.Network, ["text"] = p.Text }));
                            json["answers"] = new JObject(client.Answers.Values.Select(a => new JProperty(a.QuestionId.ToString(), a.Value)));
                            exchange.Json(json);
                        }
                        return;
                    case "payments/gate":
                        if (exchange.Q("value") != null)
                        {
                            _host.PaymentGate = exchange.Q("value");
                        }
                        exchange.Json(new JObject { ["gate"] = _host.PaymentGate });
                        return;
                    case "payments":
                        lock (state.Lock)
                        {
                            exchange.Json(new JArray(state.Payments.Select(p => new JObject
                            {
                                ["id"] = p.Id, ["order"] = p.GateOrderId, ["gate"] = p.Gate, ["amount"] = p.Amount, ["status"] = p.Status, ["message"] = p.Message,
                                ["for"] = p.Handler == null ? p.HandlerType : p.Handler.Name.LocalName
                            })));
                        }
                        return;
                    case "sms":
                        var phone = exchange.Q("phone");
                        exchange.Json(new JArray(_host.SentSms.Where(sms => phone == null || X.Digits(sms.Phone).EndsWith(X.Digits(phone)))
                            .Select(sms => new JObject { ["phone"] = sms.Phone, ["code"] = sms.Code, ["text"] = sms.Text, ["purpose"] = sms.Purpose })));
                        return;
                    case "cashier/scan":
                        var code = exchange.Q("code") ?? exchange.BodyText.Trim();
                        var result = _host.CashierScan(code, X.Int(exchange.Q("amount")));
                        exchange.Json(new JObject
                        {
                            ["accepted"] = result.Accepted, ["message"] = result.Message, ["publicId"] = result.PublicId, ["type"] = result.Type,
                            ["card"] = result.CardId, ["pointsChange"] = result.PointsChange, ["points"] = result.Points
                        });
                        return;
                    case "social/member":
                        _host.SetMember(exchange.Q("network"), exchange.Q("user"), exchange.Q("group"), Flag(exchange));
                        exchange.Json(new JObject { ["network"] = exchange.Q("network"), ["user"] = exchange.Q("user"), ["group"] = exchange.Q("group"), ["member"] = Flag(exchange) });
                        return;
                    case "social/login":
                        if (exchange.Q("value") != null)
                        {
                            _host.Social.Login = exchange.Q("value");
                        }
                        exchange.Json(new JObject { ["login"] = _host.Social.Login });
                        return;
                    case "social/token":
                        exchange.Json(new JObject { ["token"] = SocialNetworks.TokenFor(exchange.Q("network"), exchange.Q("login") ?? _host.Social.Login) });
                        return;
                    case "do/status":
                        exchange.Json(new JObject { ["changed"] = _host.SetDoOrderStatus(X.Int(exchange.Q("order")), exchange.Q("status")) });
                        return;
                    case "do/stop-list":
                        _host.DigitalOrdering.SetAvailable(X.Int(exchange.Q("item")), !Flag(exchange, "stopped"));
                        exchange.Json(new JObject { ["item"] = X.Int(exchange.Q("item")), ["stopped"] = Flag(exchange, "stopped") });
                        return;
                    case "do/orders":
                        lock (state.Lock)
                        {
                            exchange.Json(new JArray(state.DoOrders.Select(o => new JObject
                            {
                                ["id"] = o.Id, ["client"] = state.Client(o.ClientId).PublicId, ["process"] = o.ProcessType, ["total"] = o.Total, ["paid"] = o.Paid,
                                ["posId"] = o.PosId, ["status"] = o.StatusString, ["state"] = o.State
                            })));
                        }
                        return;
                    case "sms-registration":
                        _host.EnableSmsRegistration(Flag(exchange));
                        exchange.Json(new JObject { ["enabled"] = state.SmsRegistration });
                        return;
                    case "promo-prompt":
                        lock (state.Lock)
                        {
                            state.PromoCodePrompt = Flag(exchange);
                        }
                        exchange.Json(new JObject { ["enabled"] = state.PromoCodePrompt });
                        return;
                    case "logs":
                        exchange.Json(new JArray(_host.LogBatches.Select(batch => new JObject
                        {
                            ["publicId"] = batch.PublicId, ["build"] = batch.Build, ["count"] = batch.Logs.Count,
                            ["logs"] = new JArray(batch.Logs.Select(log => log.Level + ": " + log.Text))
                        })));
                        return;
                    case "mails":
                        lock (state.Lock)
                        {
                            exchange.Json(new JArray(state.Mails.Select(mail => new JObject { ["to"] = mail.To, ["subject"] = mail.Subject, ["text"] = mail.Text })));
                        }
                        return;
                    default:
                        exchange.Text("Admin paths: clients, client?public-id=, payments, payments/gate?value=, sms?phone=, cashier/scan?code=&amount=, "
                            + "social/member?network=&user=&group=&value=, social/login?value=, social/token?network=&login=, do/status?order=&status=, do/stop-list?item=&stopped=, do/orders, "
                            + "sms-registration?value=, promo-prompt?value=, logs, mails", "text/plain; charset=utf-8", 404);
                        return;
                }
            }
            catch (ArgumentException e)
            {
                exchange.Json(new JObject { ["error"] = e.Message }, 400);
            }
        }

        private static JObject ClientJson(Client client)
        {
            return new JObject
            {
                ["id"] = client.Id,
                ["publicId"] = client.PublicId,
                ["district"] = client.DistrictId,
                ["language"] = client.LanguageId,
                ["points"] = client.Points,
                ["visits"] = client.Visits,
                ["phone"] = client.Phone,
                ["phoneConfirmed"] = client.PhoneConfirmed,
                ["promoCode"] = client.UsedPromoCode,
                ["inviteCode"] = client.InviteCode == null ? 0 : client.InviteCode.Code,
                ["lastSync"] = client.LastSyncServerTimestamp,
                ["deviceToken"] = client.DeviceToken
            };
        }
    }
}
