// Stand-in of Stripe's API (api.stripe.com: v1/customers, v1/charges) for Stripe and Stripe Connect: declines charges unless a test approved "stripe".
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Server.Payments;

namespace Server.Outside
{
    internal class Stripe
    {
        private readonly Host _host;

        public Stripe(Host host)
        {
            _host = host;
        }

        private static JObject Error(string type, string code, string message)
        {
            var error = new JObject { ["type"] = type, ["message"] = message };
            if (code != null)
            {
                error["code"] = code;
            }
            return new JObject { ["error"] = error };
        }

        public void Handle(Exchange exchange, string path)
        {
            var authorization = exchange.Header("Authorization");
            if (string.IsNullOrEmpty(authorization))
            {
                exchange.ResponseHeaders["WWW-Authenticate"] = "Basic realm=\"Stripe\"";
                exchange.Json(Error("invalid_request_error", null, "You did not provide an API key."), 401);
                return;
            }
            string key = null;
            try
            {
                // Only Basic credentials decode here. A Bearer header holding the secret key fails
                // base64 decoding, which leaves key null and gives 401, whereas Stripe also
                // accepts the key as a Bearer token.
                var decoded = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(authorization.IndexOf(' ') + 1)));
                key = decoded.Split(':')[0];
            }
            catch (Exception)
            {
            }
            if (key != _host.Catalogue.Payments.StripeSecretKey)
            {
                exchange.ResponseHeaders["WWW-Authenticate"] = "Basic realm=\"Stripe\"";
                exchange.Json(Error("invalid_request_error", null, "Invalid API Key provided: " + (key ?? "")), 401);
                return;
            }
            // Every request that is not a POST gets 404 here. Stripe also serves GET on these
            // paths, for example listing customers.
            if (exchange.Method != "POST")
            {
                exchange.Json(Error("invalid_request_error", null, "Unrecognized request URL (" + exchange.Method + ": /" + path + ")."), 404);
                return;
            }
            var values = exchange.FormValues();
            switch (path)
            {
                case "v1/customers":
                    Customer(exchange, values);
                    return;
                case "v1/charges":
                    Charge(exchange, values);
                    return;
                default:
                    exchange.Json(Error("invalid_request_error", null, "Unrecognized request URL (POST: /" + path + ")."), 404);
                    return;
            }
        }

        /// <summary>
        /// A customer with the card as its source; a card with a wrong number, date or code is refused.
        /// </summary>
        private void Customer(Exchange exchange, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> values)
        {
            var pan = X.Digits(Exchange.Get(values, "source[number]"));
            var month = X.Int(Exchange.Get(values, "source[exp_month]"));
            var year = X.Int(Exchange.Get(values, "source[exp_year]"));
            var problem = Gateways.CardProblem(pan, month, year, Exchange.Get(values, "source[cvc]"));
            if (problem != null)
            {
                exchange.Json(Error("card_error", problem.Contains("expired") ? "expired_card" : problem.Contains("security") ? "invalid_cvc" : "incorrect_number", problem), 402);
                return;
            }
            var id = _host.Gateways.SaveCard("cus_", pan, month, year);
            exchange.Json(new JObject
            {
                ["id"] = id,
                ["object"] = "customer",
                ["created"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                ["default_source"] = "card_" + id.Substring(4),
                ["sources"] = new JObject
                {
                    ["object"] = "list",
                    ["data"] = new JArray(new JObject { ["id"] = "card_" + id.Substring(4), ["object"] = "card", ["last4"] = pan.Substring(pan.Length - 4), ["exp_month"] = month, ["exp_year"] = year })
                }
            });
        }

        /// <summary>
        /// A charge of a customer, a card or a wallet token for an order the payment server opened.
        /// </summary>
        private void Charge(Exchange exchange, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> values)
        {
            var orderId = X.Int(Exchange.Get(values, "metadata[order_id]"));
            var payment = _host.PaymentServer.ByGateOrder(orderId);
            var cents = X.Long(Exchange.Get(values, "amount"), -1);
            if (payment == null)
            {
                exchange.Json(Error("invalid_request_error", null, "No such order: " + orderId), 400);
                return;
            }
            // Stripe knows no orders and keeps metadata as free text. Here metadata[order_id] must
            // name an order the payment server opened, and the amount and currency must match it.
            if (cents != (long)Math.Round(payment.Amount * 100) || !string.Equals(Exchange.Get(values, "currency"), _host.Catalogue.Payments.Currency, StringComparison.OrdinalIgnoreCase))
            {
                exchange.Json(Error("invalid_request_error", "amount_invalid", "The amount or currency does not match the order."), 400);
                return;
            }
            var customer = Exchange.Get(values, "customer");
            var source = Exchange.Get(values, "source");
            string mask;
            if (customer != null)
            {
                var saved = _host.Gateways.Saved(customer);
                if (saved == null)
                {
                    exchange.Json(Error("invalid_request_error", "resource_missing", "No such customer: " + customer), 400);
                    return;
                }
                mask = Gateways.Mask(saved.Pan);
            }
            else if (source != null)
            {
                if (!source.StartsWith("tok_"))
                {
                    exchange.Json(Error("invalid_request_error", "resource_missing", "No such token: " + source), 400);
                    return;
                }
                mask = "wallet";
            }
            else
            {
                var pan = X.Digits(Exchange.Get(values, "source[number]"));
                var problem = Gateways.CardProblem(pan, X.Int(Exchange.Get(values, "source[exp_month]")), X.Int(Exchange.Get(values, "source[exp_year]")), Exchange.Get(values, "source[cvc]"));
                if (problem != null)
                {
                    _host.Gateways.Decline("stripe", orderId, payment.Amount, problem);
                    // Every card problem is reported with the code incorrect_number, even an
                    // expired card, for which Stripe gives expired_card.
                    exchange.Json(Error("card_error", "incorrect_number", problem), 402);
                    return;
                }
                mask = Gateways.Mask(pan);
            }
            var outcome = _host.Gateways.Charge("stripe", orderId, payment.Amount, "Your card was declined.", customer, mask);
            var chargeId = "ch_" + _host.State.RandomToken(12);
            if (!outcome.Paid)
            {
                var declined = Error("card_error", "card_declined", outcome.Message);
                declined["error"]["decline_code"] = "generic_decline";
                declined["error"]["charge"] = chargeId;
                exchange.Json(declined, 402);
                return;
            }
            var captured = !string.Equals(Exchange.Get(values, "capture"), "false", StringComparison.OrdinalIgnoreCase);
            exchange.Json(new JObject
            {
                ["id"] = chargeId,
                ["object"] = "charge",
                ["amount"] = cents,
                ["currency"] = Exchange.Get(values, "currency"),
                ["captured"] = captured,
                ["paid"] = true,
                ["status"] = "succeeded",
                ["customer"] = customer,
                ["metadata"] = new JObject { ["order_id"] = orderId.ToString() }
            });
        }
    }
}
