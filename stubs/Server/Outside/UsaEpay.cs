// Stand-in of USAePay's SOAP gateway (addCustomer, addCustomerPaymentMethod with a ueSecurityToken): the customer number the payment server later charges.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Server.Payments;

namespace Server.Outside
{
    internal class UsaEpay
    {
        private const string Envelope = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:ns1=\"urn:usaepay\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><SOAP-ENV:Body>{0}</SOAP-ENV:Body></SOAP-ENV:Envelope>";

        private readonly Host _host;
        private int _nextCustomer = 4601;
        private int _nextMethod = 91;

        public UsaEpay(Host host)
        {
            _host = host;
        }

        private void Fault(Exchange exchange, string text)
        {
            exchange.Text(string.Format(Envelope, "<SOAP-ENV:Fault><faultcode>SOAP-ENV:Server</faultcode><faultstring>" + System.Net.WebUtility.HtmlEncode(text) + "</faultstring></SOAP-ENV:Fault>"),
                "text/xml; charset=utf-8", 500);
        }

        private static XElement Find(XElement root, string name)
        {
            return root.Descendants().FirstOrDefault(e => e.Name.LocalName == name);
        }

        public void Handle(Exchange exchange, string path)
        {
            XElement root;
            try
            {
                root = XDocument.Parse(exchange.BodyText).Root;
            }
            catch (Exception)
            {
                Fault(exchange, "Unable to parse SOAP request");
                return;
            }
            var body = root.Elements().FirstOrDefault(e => e.Name.LocalName == "Body");
            var operation = body == null ? null : body.Elements().FirstOrDefault();
            if (operation == null)
            {
                Fault(exchange, "No operation");
                return;
            }
            var p = _host.Catalogue.Payments;
            var token = Find(operation, "Token");
            var sourceKey = token == null ? null : (string)Find(token, "SourceKey");
            var seed = token == null ? null : (string)Find(token, "Seed");
            var hash = token == null ? null : (string)Find(token, "HashValue");
            string expected;
            // Only an MD5 hex hash of source key, seed and pin is accepted, and the PinHash Type
            // element is never read. USAePay also accepts SHA1 and SHA256 hashes, chosen by Type.
            using (var md5 = MD5.Create())
            {
                expected = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(p.UsaEpaySourceKey + seed + p.UsaEpayPin)).Select(b => b.ToString("x2")));
            }
            if (sourceKey != p.UsaEpaySourceKey)
            {
                Fault(exchange, "21121: Specified source key not found.");
                return;
            }
            if (hash != expected)
            {
                Fault(exchange, "21123: Invalid pin hash.");
                return;
            }
            switch (operation.Name.LocalName)
            {
                case "addCustomer":
                    string number;
                    lock (this)
                    {
                        number = (_nextCustomer++).ToString();
                    }
                    // The customer data in the request, including any payment methods, is ignored,
                    // and only an empty record is kept. USAePay's addCustomer stores the customer
                    // data it is sent.
                    _host.Gateways.Put(number, null);
                    exchange.Text(string.Format(Envelope, "<ns1:addCustomerResponse><addCustomerReturn xsi:type=\"xsd:integer\">" + number + "</addCustomerReturn></ns1:addCustomerResponse>"), "text/xml; charset=utf-8");
                    return;
                case "addCustomerPaymentMethod":
                    var customer = ((string)Find(operation, "CustNum") ?? "").Trim();
                    var method = Find(operation, "PaymentMethod");
                    var pan = X.Digits((string)Find(method, "CardNumber"));
                    var expiration = (string)Find(method, "CardExpiration") ?? "";
                    var month = expiration.Length >= 6 ? X.Int(expiration.Substring(0, 2)) : 0;
                    var year = expiration.Length >= 6 ? X.Int(expiration.Substring(2)) : 0;
                    if (!_host.Gateways.Knows(customer))
                    {
                        Fault(exchange, "40001: Specified customer not found.");
                        return;
                    }
                    var problem = Gateways.CardProblem(pan, month, year, (string)Find(method, "CardCode"));
                    if (problem != null)
                    {
                        Fault(exchange, "10: " + problem);
                        return;
                    }
                    _host.Gateways.Put(customer, new SavedCard { Id = customer, Pan = pan, ExpMonth = month, ExpYear = year });
                    exchange.Text(string.Format(Envelope, "<ns1:addCustomerPaymentMethodResponse><addCustomerPaymentMethodReturn xsi:type=\"xsd:integer\">" + (_nextMethod++) + "</addCustomerPaymentMethodReturn></ns1:addCustomerPaymentMethodResponse>"), "text/xml; charset=utf-8");
                    return;
                default:
                    Fault(exchange, "Unsupported operation " + operation.Name.LocalName);
                    return;
            }
        }
    }
}
