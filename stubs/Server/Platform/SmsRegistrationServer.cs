// Stand-in of the partner's external-integration server for SMS registration (/eis/1.0/{type}): its client list, the codes it "sends" (printed and kept for tests) and their checks.
using System;
using System.Linq;
using System.Xml.Linq;

namespace Server.Platform
{
    internal class SmsRegistrationServer
    {
        private readonly Host _host;

        public SmsRegistrationServer(Host host)
        {
            _host = host;
        }

        private State State { get { return _host.State; } }

        public void Handle(Exchange exchange)
        {
            var segments = exchange.Segments;
            var type = segments.Length > 0 ? segments[segments.Length - 1] : "";
            XElement request;
            try
            {
                bool encrypted;
                request = X.Parse(Transport.ReadBody(exchange, out encrypted));
            }
            catch (Exception e)
            {
                exchange.Text("Bad request: " + e.Message, "text/plain; charset=utf-8", 400);
                return;
            }
            XElement reply;
            lock (State.Lock)
            {
                var client = State.Client(X.Attr(request, "client-id"));
                if (client == null || X.Int(X.Attr(request, "public-id"), -1) != client.PublicId)
                {
                    exchange.Text("Unknown client", "text/plain; charset=utf-8", 403);
                    return;
                }
                var phone = X.Digits(X.Text(request, "phone"));
                switch (type)
                {
                    case "check-client-existence":
                        reply = X.Response(type, X.V("exists", phone.Length >= 10 && State.PartnerPeople.ContainsKey(phone)));
                        break;
                    case "register-new-client":
                        reply = Register(client, request, phone);
                        break;
                    case "sms-code-request":
                        reply = SendCode(client, phone);
                        break;
                    case "sms-verification":
                        reply = Verify(client, phone, X.Attr(request.Element("sms-code"), "value"));
                        break;
                    default:
                        exchange.Text("Unknown request " + type, "text/plain; charset=utf-8", 404);
                        return;
                }
            }
            exchange.Xml(X.Write(reply));
        }

        private string R(Client client, string key, params object[] args)
        {
            return _host.Loyalty.R(client, key, args);
        }

        private XElement Register(Client client, XElement request, string phone)
        {
            var name = (X.Text(request, "name") ?? "").Trim();
            var surname = (X.Text(request, "surname") ?? "").Trim();
            if (phone.Length < 10 || phone.Length > 15)
            {
                return X.Response("register-new-client", X.V("accepted", false), X.T("message", R(client, "PHONE_WRONG")));
            }
            if (State.PartnerPeople.ContainsKey(phone))
            {
                return X.Response("register-new-client", X.V("accepted", false), X.T("message", R(client, "EI_PHONE_REGISTERED")));
            }
            if (name.Length == 0 || surname.Length == 0)
            {
                return X.Response("register-new-client", X.V("accepted", false), X.T("message", R(client, "EI_NAME_NEEDED")));
            }
            State.PartnerPeople[phone] = new PartnerPerson { Phone = phone, Name = name, Surname = surname, Email = (X.Text(request, "email") ?? "").Trim() };
            _host.Log("partner registered " + name + " " + surname + " +" + phone + " for " + client);
            return X.Response("register-new-client", X.V("accepted", true));
        }

        private XElement SendCode(Client client, string phone)
        {
            PartnerPerson person;
            if (!State.PartnerPeople.TryGetValue(phone, out person))
            {
                return X.Response("sms-code-request", X.V("result", false), X.T("message", R(client, "EI_UNKNOWN_PHONE")));
            }
            var settings = _host.Catalogue.ExternalIntegration;
            if (person.SmsRequests > settings.RetrySmsRequestMaxCount)
            {
                return X.Response("sms-code-request", X.V("result", false), X.T("message", settings.MaxRetriesReachedText));
            }
            person.SmsRequests++;
            person.SmsCode = State.RandomDigits(Math.Max(settings.SmsCodeMinLength, Math.Min(settings.SmsCodeMaxLength, 4)));
            _host.Loyalty.SendSms("+" + phone, R(client, "SMS_REGISTRATION_CODE", person.SmsCode), person.SmsCode, "registration");
            return X.Response("sms-code-request", X.V("result", true));
        }

        /// <summary>
        /// The right code signs the client in with the partner: the person's name, surname, phone
        /// and e-mail become its personal info.
        /// </summary>
        private XElement Verify(Client client, string phone, string code)
        {
            PartnerPerson person;
            if (!State.PartnerPeople.TryGetValue(phone, out person) || person.SmsCode == null || person.SmsCode != (code ?? "").Trim())
            {
                return X.Response("sms-verification", X.V("accepted", false), X.T("message", R(client, "PHONE_WRONG_CODE")));
            }
            person.SmsCode = null;
            person.SmsRequests = 0;
            client.SmsAuthorized = true;
            client.Phone = "+" + phone;
            client.PhoneConfirmed = true;
            foreach (var question in _host.Catalogue.Questions)
            {
                var value = question.Meta == "name" ? person.Name : question.Meta == "surname" ? person.Surname
                    : question.Meta == "phone" ? client.Phone : question.Meta == "email" ? person.Email : null;
                if (!string.IsNullOrEmpty(value))
                {
                    _host.Loyalty.SetAnswer(client, question, value);
                }
            }
            _host.Log(client + " signed in with the partner as +" + phone);
            return X.Response("sms-verification", X.V("accepted", true), X.T("message", R(client, "PHONE_CONFIRMED")));
        }
    }
}
