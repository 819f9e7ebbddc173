// Stand-in of Payeezy's API (v1/securitytokens, v1/transactions): card tokens and HMAC-signed transactions, declined unless a test approved "payeezy".
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using Server.Payments;

namespace Server.Outside
{
    internal class Payeezy
    {
        private readonly Host _host;

        public Payeezy(Host host)
        {
            _host = host;
        }

        public void Handle(Exchange exchange, string path)
        {
            switch (path)
            {
                case "v1/securitytokens":
                    SecurityToken(exchange);
                    return;
                case "v1/transactions":
                    Transaction(exchange);
                    return;
                default:
                    exchange.Json(new JObject { ["code"] = "404", ["message"] = "Not Found" }, 404);
                    return;
            }
        }

        private void SecurityToken(Exchange exchange)
        {
            var p = _host.Catalogue.Payments;
            var callback = exchange.Q("callback") ?? "Payeezy.callback";
            if (exchange.Q("apikey") != p.PayeezyApiKey || exchange.Q("js_security_key") != p.PayeezyJsSecurityKey)
            {
                exchange.Text(callback + "({\"status\":401,\"results\":{\"Error\":{\"messages\":[{\"code\":\"401\",\"description\":\"Unauthorized\"}]}}})", "application/javascript");
                return;
            }
            var pan = X.Digits(exchange.Q("credit_card.card_number"));
            var expiry = exchange.Q("credit_card.exp_date") ?? "";
            var month = expiry.Length == 4 ? X.Int(expiry.Substring(0, 2)) : 0;
            var year = expiry.Length == 4 ? X.Int(expiry.Substring(2)) : 0;
            var problem = Gateways.CardProblem(pan, month, year, exchange.Q("credit_card.cvv"));
            if (problem != null)
            {
                exchange.Text(callback + "({\"status\":400,\"results\":{\"Error\":{\"messages\":[{\"code\":\"card_number\",\"description\":\"" + problem + "\"}]}}})", "application/javascript");
                return;
            }
            var token = _host.Gateways.SaveCard("fdt", pan, month, 2000 + year);
            var results = new JObject
            {
                ["correlation_id"] = _host.State.RandomToken(6),
                ["status"] = "success",
                ["type"] = "FDToken",
                ["token"] = new JObject { ["type"] = exchange.Q("credit_card.type") ?? "", ["cardholder_name"] = "Not Provided", ["exp_date"] = expiry, ["value"] = token }
            };
            exchange.Text(callback + "(" + new JObject { ["status"] = 201, ["results"] = results }.ToString(Newtonsoft.Json.Formatting.None) + ")", "application/javascript");
        }

        private static string Hmac(string secret, string data)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret ?? "")))
            {
                var hex = string.Concat(hmac.ComputeHash(Encoding.UTF8.GetBytes(data)).Select(b => b.ToString("x2")));
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(hex));
            }
        }

        /// <summary>
        /// A purchase or authorization: 201 with transaction_status approved or declined, as the
        /// bank decided (a wrong signature or sum is refused outright).
        /// </summary>
        private void Transaction(Exchange exchange)
        {
            var p = _host.Catalogue.Payments;
            var body = exchange.BodyText;
            var apiKey = exchange.Header("apikey");
            var token = exchange.Header("token");
            var expected = Hmac(p.PayeezyApiSecret, (apiKey ?? "") + exchange.Header("nonce") + exchange.Header("timestamp") + (token ?? "") + body);
            if (apiKey != p.PayeezyApiKey || token != p.PayeezyMerchantToken || exchange.Header("Authorization") != expected)
            {
                exchange.Json(new JObject { ["code"] = "401", ["message"] = "HMAC validation Failure" }, 401);
                return;
            }
            JObject request;
            try
            {
                request = JObject.Parse(body);
            }
            catch (Exception)
            {
                exchange.Json(new JObject { ["code"] = "400", ["message"] = "Bad Request (69) - Invalid JSON" }, 400);
                return;
            }
            var reference = (string)request["merchant_ref"] ?? "";
            var parts = reference.Split(',').Select(part => part.Trim()).ToArray();
            var orderId = X.Int(parts[0]);
            var payment = _host.PaymentServer.ByGateOrder(orderId);
            var cents = X.Long(X.Digits((string)request["amount"]), -1);
            // Payeezy does not interpret merchant_ref. Here its first comma-separated part must
            // name an order the payment server holds, and the amount in cents and the currency
            // must both match that order, or the request gets 400 before any card is looked at.
            if (payment == null || cents != (long)Math.Round(payment.Amount * 100) || !string.Equals((string)request["currency_code"], p.Currency, StringComparison.OrdinalIgnoreCase))
            {
                exchange.Json(new JObject { ["code"] = "400", ["message"] = "Bad Request (27) - Invalid Amount or Merchant Reference" }, 400);
                return;
            }
            string pan;
            string expiry;
            string savedToken = null;
            if ((string)request["method"] == "token")
            {
                var data = request["token"] == null ? null : request["token"]["token_data"];
                var saved = _host.Gateways.Saved(data == null ? null : (string)data["value"]);
                pan = saved == null ? "" : saved.Pan;
                expiry = data == null ? "" : (string)data["exp_date"] ?? "";
                savedToken = saved == null ? null : saved.Id;
            }
            else
            {
                var card = request["credit_card"];
                pan = card == null ? "" : X.Digits((string)card["card_number"]);
                expiry = card == null ? "" : (string)card["exp_date"] ?? "";
            }
            var month = expiry.Length == 4 ? X.Int(expiry.Substring(0, 2)) : 0;
            var year = expiry.Length == 4 ? X.Int(expiry.Substring(2)) : 0;
            var problem = Gateways.CardProblem(pan, month, year, null);
            var outcome = problem != null
                ? _host.Gateways.Decline("payeezy", orderId, payment.Amount, "Transaction declined: " + problem)
                : _host.Gateways.Charge("payeezy", orderId, payment.Amount, "Transaction declined: Do Not Honor", savedToken, Gateways.Mask(pan));
            exchange.Json(new JObject
            {
                ["correlation_id"] = _host.State.RandomToken(6),
                ["transaction_status"] = outcome.Paid ? "approved" : "declined",
                ["validation_status"] = "success",
                ["transaction_type"] = (string)request["transaction_type"],
                ["transaction_id"] = "ET" + _host.State.RandomDigits(6),
                ["transaction_tag"] = _host.State.RandomDigits(10),
                ["method"] = (string)request["method"],
                ["amount"] = cents.ToString(CultureInfo.InvariantCulture),
                ["currency"] = p.Currency,
                ["bank_resp_code"] = outcome.Paid ? "100" : "530",
                ["bank_message"] = outcome.Paid ? "Approved" : "Do Not Honor",
                ["gateway_resp_code"] = "00",
                ["gateway_message"] = "Transaction Normal"
            }, 201);
        }
    }
}
