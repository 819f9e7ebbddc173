// Stand-in of the partner platform's servers and of the outside services the app calls: one HTTP host on 127.0.0.1 (usable in-process by tests).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Server.DigitalOrdering;
using Server.Loyalty;
using Server.Outside;
using Server.Payments;
using Server.Platform;
using Server.Seed;

namespace Server
{
    public class Host : IDisposable
    {
        public const string ServerUrlSettingName = "FENLENEX_SERVER_URL";
        public const int DefaultPort = 5080;

        public static Host Current { get; private set; }

        public Catalogue Catalogue { get; private set; }
        public State State { get; private set; }
        public Gateways Gateways { get; private set; }
        public SocialNetworks Social { get; private set; }
        public int Port { get; private set; }

        /// <summary>
        /// Console output of what the servers did (SMS codes, orders, payments); on by default.
        /// </summary>
        public bool Verbose { get; set; }

        /// <summary>
        /// Every request and its status on the console (setting FENLENEX_SERVER_TRACE=1).
        /// </summary>
        public bool Trace { get; set; }

        public LoyaltyServer Loyalty { get; private set; }
        public PaymentServer PaymentServer { get; private set; }
        public DigitalOrderingServer DigitalOrdering { get; private set; }
        internal SmsRegistrationServer SmsRegistration { get; private set; }
        internal PlatformServers Platform { get; private set; }
        internal OutsideServices Outside { get; private set; }
        internal Admin Admin { get; private set; }

        private HttpListener _listener;
        private Thread _thread;
        private volatile bool _running;

        public string BaseUrl
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        private Host(Catalogue catalogue)
        {
            Verbose = true;
            Trace = Environment.GetEnvironmentVariable("FENLENEX_SERVER_TRACE") == "1";
            Catalogue = catalogue;
            State = new State();
            State.ClockOffset = 0;
            State.PartnerInfoVersion = catalogue.Partner.Version;
            State.ProcessesVersion = catalogue.DigitalOrdering.ProcessesVersion;
            State.SmsRegistration = catalogue.ExternalIntegration != null && catalogue.ExternalIntegration.Enabled;
            State.PromoCodePrompt = catalogue.Promo != null && catalogue.Promo.AskAtFirstLaunch;
            if (catalogue.ExternalIntegration != null && catalogue.ExternalIntegration.KnownClients != null)
            {
                foreach (var person in catalogue.ExternalIntegration.KnownClients)
                {
                    State.PartnerPeople[X.Digits(person.Phone)] = new PartnerPerson { Phone = X.Digits(person.Phone), Name = person.Name, Surname = person.Surname };
                }
            }
            Gateways = new Gateways(this);
            Gateways.Gate = catalogue.Payments.Gate;
            Social = new SocialNetworks();
            Loyalty = new LoyaltyServer(this);
            PaymentServer = new PaymentServer(this);
            DigitalOrdering = new DigitalOrderingServer(this);
            SmsRegistration = new SmsRegistrationServer(this);
            Platform = new PlatformServers(this);
            Outside = new OutsideServices(this);
            Admin = new Admin(this);
        }

        /// <summary>
        /// The port of the FENLENEX_SERVER_URL setting (5080 without it).
        /// </summary>
        public static int PortFromSetting()
        {
            var url = Environment.GetEnvironmentVariable(ServerUrlSettingName);
            Uri uri;
            if (!string.IsNullOrWhiteSpace(url) && Uri.TryCreate(url.Trim(), UriKind.Absolute, out uri))
            {
                return uri.Port;
            }
            return DefaultPort;
        }

        /// <summary>
        /// Starts the servers with a fresh state from the catalogue (the seed file next to the
        /// program unless a path is given); port 0 or less takes the port of the setting.
        /// </summary>
        public static Host Start(int port = 0, string cataloguePath = null)
        {
            var host = new Host(Catalogue.Load(cataloguePath));
            host.Port = port > 0 ? port : PortFromSetting();
            host._listener = new HttpListener();
            host._listener.Prefixes.Add("http://127.0.0.1:" + host.Port + "/");
            host._listener.Prefixes.Add("http://localhost:" + host.Port + "/");
            host._listener.Start();
            host._running = true;
            host._thread = new Thread(host.Listen) { IsBackground = true, Name = "replacement-servers" };
            host._thread.Start();
            Current = host;
            host.Log("serving on " + host.BaseUrl + " (partner " + host.Catalogue.PartnerId + ")");
            return host;
        }

        public void Stop()
        {
            if (!_running)
            {
                return;
            }
            _running = false;
            try
            {
                _listener.Stop();
                _listener.Close();
            }
            catch (Exception)
            {
            }
            if (Current == this)
            {
                Current = null;
            }
            Log("stopped");
        }

        public void Dispose()
        {
            Stop();
        }

        private void Listen()
        {
            while (_running)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    if (!_running)
                    {
                        return;
                    }
                    continue;
                }
                Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            try
            {
                var exchange = Exchange.FromListener(context);
                Handle(exchange);
                if (Trace)
                {
                    Console.WriteLine("[server] " + exchange.Method + " " + exchange.Path + " -> " + exchange.Status);
                }
                exchange.WriteTo(context.Response);
            }
            catch (Exception e)
            {
                Log("error while answering " + context.Request.RawUrl + ": " + e);
                try
                {
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Answers one request: the first path segment names the server, or, holding a dot, the
        /// outside host whose stand-in answers.
        /// </summary>
        public void Handle(Exchange exchange)
        {
            var segments = exchange.Segments;
            if (segments.Length == 0)
            {
                exchange.Text("Replacement servers of partner " + Catalogue.PartnerId + ": /lp/ /userdata/ /log/ /images/ /pps/ /eis /do /admin/ and outside stand-ins under /{host}/");
                return;
            }
            switch (segments[0])
            {
                case "lp":
                    Loyalty.Handle(exchange);
                    return;
                case "userdata":
                    Platform.HandleUserData(exchange);
                    return;
                case "log":
                    Platform.HandleLog(exchange);
                    return;
                case "images":
                    Platform.HandleImage(exchange);
                    return;
                case "pps":
                    PaymentServer.Handle(exchange);
                    return;
                case "PaymentProcessing":
                    Gateways.HandleStubProvider(exchange);
                    return;
                case "eis":
                    SmsRegistration.Handle(exchange);
                    return;
                case "do":
                    DigitalOrdering.Handle(exchange);
                    return;
                case "admin":
                    Admin.Handle(exchange);
                    return;
            }
            if (segments[0].Contains("."))
            {
                Outside.Handle(exchange, segments[0]);
                return;
            }
            exchange.NotFound();
        }

        public void Log(string text)
        {
            if (Verbose)
            {
                Console.WriteLine("[server] " + text);
            }
        }

        // ---- switches and readings for tests (the /admin/ paths offer the same over HTTP) ----

        /// <summary>
        /// Lets a payment gateway stand-in (syvetor, best2pay, yandex, stripe, payeezy, usaepay; null
        /// for all) approve payments; until then it declines them. Only a test's own call sets it: no
        /// admin path offers it.
        /// </summary>
        public void ApprovePayments(bool approve = true, string gateway = null)
        {
            Gateways.SetApproval(gateway, approve);
        }

        /// <summary>
        /// The gate the payment server names to the app: SYVETOR, BEST2PAY, YANDEX_MONEY, STRIPE,
        /// STRIPE_CONNECT, PAYEEZY or USA_EPAY.
        /// </summary>
        public string PaymentGate
        {
            get { return Gateways.Gate; }
            set { Gateways.Gate = value; }
        }

        /// <summary>
        /// Makes a social network stand-in report that the user (user id, or the token the user
        /// signed in with) joined the group / follows the page.
        /// </summary>
        public void SetMember(string network, string userOrToken, string groupId, bool member = true)
        {
            Social.SetMember(network, userOrToken, groupId, member);
        }

        /// <summary>
        /// Lets time pass on the servers' side: their clock (the time they report to the app)
        /// moves ahead by this much.
        /// </summary>
        public void MoveClock(TimeSpan by)
        {
            State.ClockOffset += (long)by.TotalMilliseconds;
        }

        public List<SmsMessage> SentSms
        {
            get { lock (State.Lock) { return State.Sms.ToList(); } }
        }

        /// <summary>
        /// The code last "sent" by SMS to the phone (any format; digits are compared); null if none.
        /// </summary>
        public string LastSmsCode(string phone)
        {
            var digits = X.Digits(phone);
            lock (State.Lock)
            {
                var sms = State.Sms.LastOrDefault(message => X.Digits(message.Phone) == digits || (digits.Length >= 10 && X.Digits(message.Phone).EndsWith(digits.Substring(digits.Length - 10))));
                return sms == null ? null : sms.Code;
            }
        }

        /// <summary>
        /// The cashier's terminal: scans a QR payload the app shows (or takes a digital code) and
        /// records the use; for a bonus card without an amount in the code, amount is the purchase.
        /// </summary>
        public CashierResult CashierScan(string qrOrDigitalCode, int amount = 0)
        {
            return Loyalty.Validation.CashierScan(qrOrDigitalCode, amount);
        }

        /// <summary>
        /// The restaurant's side of a digital order: a new status text ("Cooking", "Ready",
        /// "Completed"), or "CANCELLED" to withdraw the order.
        /// </summary>
        public bool SetDoOrderStatus(int orderId, string status)
        {
            return DigitalOrdering.SetStatus(orderId, status);
        }

        /// <summary>
        /// Turns the partner's SMS registration on or off (the partner info changes, so the app
        /// reloads it on its next sync).
        /// </summary>
        public void EnableSmsRegistration(bool enabled)
        {
            lock (State.Lock)
            {
                if (State.SmsRegistration != enabled)
                {
                    State.SmsRegistration = enabled;
                    State.PartnerInfoVersion++;
                }
            }
        }

        public Client FindClient(int publicId)
        {
            lock (State.Lock)
            {
                return State.ClientByPublicId(publicId);
            }
        }

        public List<Client> Clients
        {
            get { lock (State.Lock) { return State.Clients.Values.ToList(); } }
        }

        public List<LogBatch> LogBatches
        {
            get { lock (State.Lock) { return State.LogBatches.ToList(); } }
        }
    }
}
