// Stand-in of the partner platform's loyalty server (/lp/): the XML requests of the app and the GET ping, answered from the server's state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Server.Seed;

namespace Server.Loyalty
{
    public class LoyaltyServer
    {
        private readonly Host _host;

        public Validation Validation { get; private set; }
        internal Sync Sync { get; private set; }
        internal Cards Cards { get; private set; }

        public LoyaltyServer(Host host)
        {
            _host = host;
            Cards = new Cards(host);
            Validation = new Validation(host, this);
            Sync = new Sync(host, this);
        }

        /// <summary>
        /// A test's own switch: every POST is answered as in an outage ("status": 503, "error": the
        /// internal-error document, "html": a Wi-Fi login page, "garbled": a reply cut short), or as to a
        /// build it no longer serves ("force-update": that error document); null answers normally.
        /// </summary>
        public string Outage { get; set; }

        private readonly Queue<System.Threading.ManualResetEventSlim> _heldSyncs = new Queue<System.Threading.ManualResetEventSlim>();
        private bool _holdSyncs;

        /// <summary>
        /// A test's own switch: while it is on, sync requests wait until ReleaseSync lets them on, the oldest first;
        /// turned off, it lets on all that wait.
        /// </summary>
        public bool HoldSyncs
        {
            get { return _holdSyncs; }
            set
            {
                lock (_heldSyncs)
                {
                    _holdSyncs = value;
                    while (!value && _heldSyncs.Count > 0)
                    {
                        _heldSyncs.Dequeue().Set();
                    }
                }
            }
        }

        /// <summary>
        /// Lets the oldest held sync on, waiting up to 30 s for one to come.
        /// </summary>
        public void ReleaseSync()
        {
            for (var i = 0; i < 300; i++)
            {
                lock (_heldSyncs)
                {
                    if (_heldSyncs.Count > 0)
                    {
                        _heldSyncs.Dequeue().Set();
                        return;
                    }
                }
                System.Threading.Thread.Sleep(100);
            }
            throw new InvalidOperationException("No sync request came");
        }

        private Catalogue Catalogue { get { return _host.Catalogue; } }
        private State State { get { return _host.State; } }

        /// <summary>
        /// A request the server refuses with its error document.
        /// </summary>
        public class ServerError : Exception
        {
            public string ErrorType { get; private set; }

            public ServerError(string errorType, string message) : base(message)
            {
                ErrorType = errorType;
            }
        }

        public void Handle(Exchange exchange)
        {
            var segments = exchange.Segments;
            var type = segments.Length > 1 ? segments[segments.Length - 1] : "";
            if (exchange.Method == "GET")
            {
                if (type == "ping")
                {
                    lock (State.Lock)
                    {
                        exchange.Text(State.Client(exchange.Q("client-id")) != null ? "true" : "false");
                    }
                    return;
                }
                exchange.NotFound();
                return;
            }
            bool encrypted;
            string body;
            try
            {
                body = Transport.ReadBody(exchange, out encrypted);
            }
            catch (Exception e)
            {
                exchange.Text("Cannot read the request: " + e.Message, "text/plain; charset=utf-8", 400);
                return;
            }
            System.Threading.ManualResetEventSlim turn = null;
            lock (_heldSyncs)
            {
                if (type == "sync" && _holdSyncs)
                {
                    turn = new System.Threading.ManualResetEventSlim();
                    _heldSyncs.Enqueue(turn);
                }
            }
            if (turn != null)
            {
                turn.Wait();
            }
            switch (Outage)
            {
                case "status":
                    exchange.Text("Service unavailable", "text/plain; charset=utf-8", 503);
                    return;
                case "html":
                    exchange.Html("<html><head><title>Guest Wi-Fi</title></head><body>Please sign in to use the Wi-Fi.</body></html>");
                    return;
                case "error":
                    Transport.Reply(exchange, ErrorDocument(type, "internal-error", "Internal server error"), encrypted);
                    return;
                case "force-update":
                    Transport.Reply(exchange, ErrorDocument(type, "force-update", "This build is no longer supported"), encrypted);
                    return;
                case "garbled":
                    var answer = Answer(type, body);
                    Transport.Reply(exchange, answer.Substring(0, answer.Length / 2), encrypted);
                    return;
            }
            Transport.Reply(exchange, Answer(type, body), encrypted);
        }

        /// <summary>
        /// The reply text to one loyalty request (its type from the url; the body's type must agree).
        /// </summary>
        public string Answer(string type, string body)
        {
            XElement request;
            try
            {
                request = X.Parse(body);
            }
            catch (Exception e)
            {
                return ErrorDocument(type, "bad-request", "Malformed request: " + e.Message);
            }
            var bodyType = X.Attr(request, "type");
            if (!string.IsNullOrEmpty(bodyType) && !string.IsNullOrEmpty(type) && bodyType != type)
            {
                return ErrorDocument(type, "bad-request", "The request names another type than its address");
            }
            type = string.IsNullOrEmpty(type) ? bodyType : type;
            try
            {
                lock (State.Lock)
                {
                    return X.Write(Dispatch(type, request));
                }
            }
            catch (ServerError e)
            {
                _host.Log(type + " refused: " + e.Message);
                return ErrorDocument(type, e.ErrorType, e.Message);
            }
            catch (Exception e)
            {
                _host.Log(type + " failed: " + e);
                return ErrorDocument(type, "internal-error", "Internal server error");
            }
        }

        /// <summary>
        /// &lt;response type="error"&gt;&lt;error type=".."&gt;&lt;message/&gt;&lt;/error&gt;&lt;/response&gt;; it must not hold the
        /// request's type, or the app would take it for the answer.
        /// </summary>
        public static string ErrorDocument(string requestType, string errorType, string message)
        {
            var text = X.Write(new XElement("response", new XAttribute("type", "error"), new XAttribute("protocol-version", X.ProtocolVersion),
                new XElement("error", new XAttribute("type", errorType), X.T("message", message))));
            if (!string.IsNullOrEmpty(requestType) && text.Contains(requestType))
            {
                text = X.Write(new XElement("response", new XAttribute("type", "error"), new XAttribute("protocol-version", X.ProtocolVersion),
                    new XElement("error", new XAttribute("type", errorType.Contains(requestType) ? "bad-request" : errorType),
                        X.T("message", (message ?? "").Replace(requestType, "request")))));
            }
            return text;
        }

        private XElement Dispatch(string type, XElement request)
        {
            if (type == "register")
            {
                return Register(request);
            }
            if (type == "geofence-triggered")
            {
                return GeofenceTriggered(request);
            }
            var client = State.Client(X.Attr(request, "client-id"));
            if (client == null)
            {
                throw new ServerError("not-registered", "Unknown client, the app must register again");
            }
            switch (type)
            {
                case "get-languages":
                    return GetLanguages(client, request);
                case "change-language":
                    return ChangeLanguage(client, request);
                case "get-i18n":
                    return GetTexts(client);
                case "get-cities":
                    return GetCities(client);
                case "change-city":
                    return ChangeCity(client, request);
                case "get-partner-info":
                    return GetPartnerInfo(client);
                case "sync":
                    return Sync.Answer(client, request);
                case "sync-menu":
                    return SyncMenu(client);
                case "sync-gift-certificates":
                    return SyncGiftCertificates(client);
                case "sync-geofences":
                    return SyncGeofences(client);
                case "check-promo-code":
                    return CheckPromoCode(client, request);
                case "generate-invite-friend-promo-code":
                    return GenerateInviteCode(client);
                case "get-best2pay-token":
                    return GetBest2PayToken(client);
                case "get-digital-code-for-qrcode":
                    return X.Response(type, X.V("code", Validation.DigitalCodeFor(client, X.Attr(request, "qrcode"))));
                case "get-personal-url-token":
                    return GetPersonalUrlToken(client, request);
                case "request-phone-confirmation-sms-code":
                    return RequestPhoneCode(client, request);
                case "confirm-phone":
                    return ConfirmPhone(client, request);
                case "add-delivery-order":
                    return AddDeliveryOrder(client, request);
                case "get-form":
                    return GetForm(client, request);
                case "submit-form":
                    return SubmitForm(client, request);
                case "get-bills":
                    return GetBills(client, request);
                case "restore-account":
                    return RestoreAccount(client, request);
                case "buy-gift-certificate":
                    return BuyGiftCertificate(client, request);
                default:
                    throw new ServerError("bad-request", "Unknown request type " + type);
            }
        }

        // ---- texts ----

        public string LanguageCode(Client client)
        {
            return Catalogue.Language(client == null ? 0 : client.LanguageId).Code;
        }

        /// <summary>
        /// The server's own reply text in the client's language, formatted with the arguments.
        /// </summary>
        public string R(Client client, string key, params object[] args)
        {
            var pattern = Catalogue.Text(Catalogue.ReplyTexts, LanguageCode(client), key);
            return args.Length == 0 ? pattern : string.Format(CultureInfo.InvariantCulture, pattern, args);
        }

        public string Money(decimal amount)
        {
            return string.Format(CultureInfo.InvariantCulture, Catalogue.Partner.CurrencyFormat, amount.ToString("0.00", CultureInfo.InvariantCulture));
        }

        public string MinorMoney(int amount)
        {
            return Money((decimal)amount / Math.Max(1, Catalogue.Partner.Multiplier));
        }

        // ---- first launch ----

        private XElement Register(XElement request)
        {
            var partner = request.Element("partner");
            var partnerId = X.Int(X.Attr(partner, "id"), -1);
            if (partnerId != Catalogue.PartnerId)
            {
                throw new ServerError("bad-request", "Unknown partner " + partnerId);
            }
            var identifiers = request.Descendants("device-identifiers").FirstOrDefault();
            var deviceKey = X.Attr(identifiers, "sd-device-id");
            if (string.IsNullOrEmpty(deviceKey))
            {
                deviceKey = X.Attr(identifiers, "android-id");
            }
            var client = NewClient(string.IsNullOrEmpty(deviceKey) ? State.RandomToken(8) : deviceKey,
                Catalogue.Language(0).Id, Catalogue.MultiCity ? 0 : Catalogue.Districts.First().Id);
            var hardware = request.Element("hardware");
            client.Hardware = hardware == null ? "" : X.Write(hardware);
            _host.Log("registered " + client);
            return X.Response("register",
                new XElement("client", X.A("id", client.Id), X.A("public-id", client.PublicId)),
                X.V("multi-city", Catalogue.MultiCity),
                X.V("multi-language", Catalogue.MultiLanguage));
        }

        private Client NewClient(string deviceKey, int languageId, int districtId)
        {
            var client = new Client
            {
                Id = "cl" + State.RandomToken(12),
                PublicId = State.NewPublicId(),
                DeviceKey = deviceKey,
                PartnerId = Catalogue.PartnerId,
                LanguageId = languageId,
                DistrictId = districtId,
                Created = State.Now
            };
            State.Clients[client.Id] = client;
            return client;
        }

        private XElement GetLanguages(Client client, XElement request)
        {
            var code = LanguageCode(client);
            return X.Response("get-languages",
                X.T("text-to-ask-language", Catalogue.Localized(Catalogue.TextToAskLanguage, code, Catalogue.DefaultLanguage)),
                new XElement("languages", Catalogue.Languages.Select(language => X.T("language", language.Name, X.A("id", language.Id)))));
        }

        private XElement ChangeLanguage(Client client, XElement request)
        {
            var id = X.Int(X.Attr(request, "chosen-language-id"));
            if (!Catalogue.Languages.Any(language => language.Id == id))
            {
                throw new ServerError("bad-request", "Unknown language " + id);
            }
            client.LanguageId = id;
            return X.Response("change-language");
        }

        public long TextsVersion(Client client)
        {
            return Catalogue.TextsVersion * 100 + Catalogue.Language(client.LanguageId).Id;
        }

        private XElement GetTexts(Client client)
        {
            var code = LanguageCode(client);
            var keys = Catalogue.Texts[Catalogue.DefaultLanguage].Keys;
            return X.Response("get-i18n", X.A("version", TextsVersion(client)),
                new XElement("texts", keys.Select(key => X.T("text", Catalogue.Text(Catalogue.Texts, code, key), X.A("key", key)))));
        }

        private XElement GetCities(Client client)
        {
            var code = LanguageCode(client);
            return X.Response("get-cities",
                X.T("text-to-ask-city", Catalogue.Localized(Catalogue.TextToAskCity, code, Catalogue.DefaultLanguage)),
                new XElement("cities", Catalogue.Districts.Select(district => X.T("city", district.Name, X.A("id", district.Id), X.A("priority", district.Priority)))),
                new XElement("districts", Catalogue.Districts.Select(district => new XElement("district", X.A("id", district.Id), X.A("priority", district.Priority),
                    X.T("name", district.Name),
                    new XElement("polygons", (district.Polygons ?? new List<List<SeedPoint>>()).Select(polygon => new XElement("polygon",
                        polygon.Select((point, i) => new XElement("point", X.A("latitude", point.Lat), X.A("longitude", point.Lon), X.A("ordinal", i))))))))));
        }

        /// <summary>
        /// Each district has a client of its own: the device's client there, the current one when it
        /// has no district yet, else a new one.
        /// </summary>
        private XElement ChangeCity(Client client, XElement request)
        {
            var id = X.Int(X.Attr(request, "chosen-district-id") ?? X.Attr(request, "chosen-city-id"));
            if (!Catalogue.Districts.Any(district => district.Id == id))
            {
                throw new ServerError("bad-request", "Unknown district " + id);
            }
            Client chosen;
            if (client.DistrictId == id || client.DistrictId == 0)
            {
                client.DistrictId = id;
                chosen = client;
            }
            else
            {
                chosen = State.Clients.Values.FirstOrDefault(other => other.DeviceKey == client.DeviceKey && other.DistrictId == id)
                         ?? NewClient(client.DeviceKey, client.LanguageId, id);
                chosen.LanguageId = client.LanguageId;
            }
            _host.Log(client + " chose district " + id + ": " + chosen);
            return X.Response("change-city", new XElement("client", X.A("id", chosen.Id), X.A("public-id", chosen.PublicId)));
        }

        private XElement GetPartnerInfo(Client client)
        {
            var p = Catalogue.Partner;
            var response = X.Response("get-partner-info", X.A("version", State.PartnerInfoVersion),
                X.T("application-name", p.ApplicationName),
                X.T("text-about-app", p.TextAboutApp),
                X.T("text-about-partner", p.TextAboutPartner),
                X.T("text-enter-personal-info", p.TextEnterPersonalInfo),
                X.T("text-enter-personal-info-first-launch", p.TextEnterPersonalInfoFirstLaunch),
                X.T("text-enter-personal-info-second-launch", p.TextEnterPersonalInfoSecondLaunch),
                X.T("text-enter-personal-info-after-validation", p.TextEnterPersonalInfoAfterValidation),
                X.T("text-leave-feedback-after-bonuscard-validation", p.TextLeaveFeedbackAfterBonusCardValidation),
                X.T("eula-text", p.EulaText),
                X.T("digital-code-validation-hint-text", p.DigitalCodeValidationHintText),
                X.T("text-to-show-with-digital-code", p.TextToShowWithDigitalCode),
                X.V("qr-code-prefix", p.QrCodePrefix),
                X.V("applications-market-link", p.ApplicationsMarketLink),
                X.V("phone-prefix", p.PhonePrefix),
                X.V("currency-format", p.CurrencyFormat),
                X.V("multiplier", p.Multiplier),
                X.V("image-url", p.ImageUrl),
                X.V("multi-city", Catalogue.MultiCity),
                X.V("multi-language", Catalogue.MultiLanguage),
                Phone("partner-phone", p.PartnerPhone),
                Phone("tech-support-phone", p.TechSupportPhone),
                X.T("partner-site", p.PartnerSite.Text, X.A("url", p.PartnerSite.Url)),
                new XElement("contacts", p.Contacts.Select(contact => X.T("contact", contact.Text, X.A("type", contact.Type), X.A("url", contact.Url), X.A("group-id", contact.GroupId ?? "")))),
                Questions("questions", Catalogue.Questions),
                Outlets(Catalogue.Outlets),
                new XElement("hints", p.Hints.Select(hint => new XElement("hint", X.A("type", hint.Type), X.T("text1", hint.Text1), hint.Text2 == null ? null : X.T("text2", hint.Text2)))),
                new XElement("weights", p.Weights.Select(weight => X.A(weight.Key, weight.Value))),
                new XElement("authorization", X.A("enabled", p.AuthorizationEnabled), p.AuthTypes.Select(auth => X.V("auth-type", auth))));
            if (State.SmsRegistration)
            {
                var ei = Catalogue.ExternalIntegration;
                response.Add(new XElement("external-integration", X.A("server-url", _host.BaseUrl + "/eis"),
                    new XElement("registration", X.T("hint-error-text", ei.HintErrorText), X.T("phone-info-message-text", ei.PhoneInfoMessageText),
                        Questions("questions", ei.EmailQuestion == null ? new List<SeedQuestion>() : new List<SeedQuestion> { ei.EmailQuestion })),
                    new XElement("sms-validation", X.A("sms-code-min-length", ei.SmsCodeMinLength), X.A("sms-code-max-length", ei.SmsCodeMaxLength),
                        X.A("retry-sms-request-max-count", ei.RetrySmsRequestMaxCount), X.T("max-retries-reached-text", ei.MaxRetriesReachedText))));
            }
            return response;
        }

        private static XElement Phone(string name, SeedPhone phone)
        {
            return phone == null ? null : X.T(name, phone.Show, X.A("to-call", phone.Call));
        }

        public static XElement Questions(string listName, IEnumerable<SeedQuestion> questions)
        {
            return new XElement(listName, (questions ?? new List<SeedQuestion>()).Select(question => new XElement("question",
                X.A("id", question.Id), X.A("type", question.Type), X.A("priority", question.Priority), X.A("required", question.Required),
                X.A("meta", question.Meta ?? "default"), X.A("when-show", question.WhenShow ?? "default"),
                X.T("text", question.Text), X.T("placeholder", question.Placeholder ?? ""),
                new XElement("answers", (question.Answers ?? new List<SeedAnswer>()).Select(answer => X.T("answer", answer.Text, X.A("id", answer.Id), X.A("priority", answer.Priority)))))));
        }

        public static XElement Outlets(IEnumerable<SeedOutlet> outlets)
        {
            return new XElement("outlets", outlets.Select(outlet => new XElement("outlet", X.A("id", outlet.Id), X.A("latitude", outlet.Lat), X.A("longitude", outlet.Lon),
                X.T("name", outlet.Name), X.T("address", outlet.Address), X.T("opening-hours", outlet.OpeningHours),
                new XElement("metro-stations", (outlet.MetroStations ?? new List<string>()).Select(station => X.T("metro-station", station))),
                new XElement("phones", (outlet.Phones ?? new List<SeedPhone>()).Select(phone => X.T("phone", phone.Show, X.A("to-call", phone.Call)))))));
        }

        // ---- catalogue parts the sync flags point to ----

        private XElement SyncMenu(Client client)
        {
            var menu = Catalogue.Menu;
            return X.Response("sync-menu", X.A("version", menu.Version),
                X.T("header", menu.Header),
                X.T("delivery-form-text", menu.DeliveryFormText),
                X.T("pickup-form-text", menu.PickupFormText),
                X.T("delivery-eula", menu.DeliveryEula),
                X.T("delivery-working-hours-text", menu.WorkingHoursText),
                Questions("delivery-questions", menu.DeliveryQuestions),
                Questions("pickup-questions", menu.PickupQuestions),
                new XElement("payment-options", menu.PaymentOptions.Select(option => X.V("payment-option", option))),
                new XElement("zip-codes", (menu.ZipCodes ?? new List<int>()).Select(zip => X.V("zip-code", zip))),
                X.V("minimal-order-amount", menu.MinimalOrderAmount),
                X.V("delivery-cost", menu.DeliveryCost),
                X.V("free-delivery-from", menu.FreeDeliveryFrom),
                X.V("ordering-outside-working-hours", menu.OrderingOutsideWorkingHours),
                new XElement("delivery-days", menu.DeliveryDays.Select(day => new XElement("delivery-day", X.A("day", day.Day), X.A("from", day.From), X.A("to", day.To)))),
                new XElement("categories", menu.Categories.Select(category => new XElement("category",
                    X.A("id", category.Id), X.A("priority", category.Priority), X.A("version", category.Version),
                    X.A("image-url-part", category.Image ? Cards.ImagePart("menu-category", category.Id, category.Version) : ""),
                    X.T("name", category.Name), X.T("description", category.Description ?? ""),
                    new XElement("items", category.Items.Select(item => new XElement("item",
                        X.A("id", item.Id), X.A("version", item.Version), X.A("priority", item.Priority), X.A("type", item.Type ?? "menu-item"),
                        X.A("price", item.Price), X.A("price-visible", true),
                        X.A("image-url-part", item.Image ? Cards.ImagePart("menu-item", item.Id, item.Version) : ""),
                        X.T("name", item.Name), X.T("description", item.Description ?? ""),
                        item.Tag == null ? null : X.T("tag", item.Tag, X.A("color", item.TagColor ?? "ff0000")),
                        new XElement("badges", (item.Badges ?? new List<string>()).Select(badge => X.V("badge", badge))))))))));
        }

        private XElement SyncGiftCertificates(Client client)
        {
            var certificates = Catalogue.GiftCertificates;
            return X.Response("sync-gift-certificates", X.A("version", certificates.Version),
                new XElement("images", certificates.Images.Select(image => new XElement("image", X.A("id", image.Id), X.A("version", image.Version),
                    X.A("priority", image.Priority), X.A("image-url-part", Cards.ImagePart("certificate", image.Id, image.Version))))),
                new XElement("items", certificates.Items.Select(item => new XElement("item", X.A("id", item.Id), X.A("priority", item.Priority),
                    X.A("price", item.Price), X.T("name", item.Name), X.T("description", item.Description)))));
        }

        private XElement SyncGeofences(Client client)
        {
            var geofences = Catalogue.Geofences;
            return X.Response("sync-geofences", X.A("version", geofences.Version),
                new XElement("geofences", geofences.Zones.Select(zone => new XElement("geofence", X.A("id", zone.Id),
                    X.A("latitude", zone.Lat), X.A("longitude", zone.Lon), X.A("radius", zone.Radius)))));
        }

        // ---- promo codes ----

        private XElement CheckPromoCode(Client client, XElement request)
        {
            var code = X.Int(X.Attr(request, "user-entered-promo-code"));
            var result = ApplyPromoCode(client, code);
            return X.Response("check-promo-code", X.A("result", result.Item1), X.T("result-text", result.Item2), PhoneConfirmation(client));
        }

        /// <summary>
        /// accepted, rejected (the client cannot use a code any more) or retry (no such code), with
        /// the text for the user. A campaign code gives points or opens a card; a friend's invite
        /// code gives points to the new client and, after its first purchase, to the friend.
        /// </summary>
        public Tuple<string, string> ApplyPromoCode(Client client, int code)
        {
            if (client.UsedPromoCode != 0)
            {
                return client.UsedPromoCode == code
                    ? Tuple.Create("accepted", R(client, "PROMO_ALREADY_ACCEPTED"))
                    : Tuple.Create("rejected", R(client, "PROMO_ONLY_ONE"));
            }
            var campaign = (Catalogue.PromoCodes ?? new List<SeedPromoCode>()).FirstOrDefault(promo => promo.Code == code);
            if (campaign != null)
            {
                if (campaign.ExpiresInDays < 0)
                {
                    return Tuple.Create("rejected", R(client, "PROMO_EXPIRED"));
                }
                client.UsedPromoCode = code;
                client.Points += campaign.Points;
                if (campaign.UnlocksCard != 0)
                {
                    client.Unlocked.Add(campaign.UnlocksCard);
                }
                _host.Log(client + " used promo code " + code);
                return Tuple.Create("accepted", campaign.Text ?? R(client, "PROMO_ACCEPTED_POINTS", campaign.Points));
            }
            InviteCode invite;
            if (State.InviteCodes.TryGetValue(code, out invite))
            {
                if (invite.ClientId == client.Id || State.Client(invite.ClientId).DeviceKey == client.DeviceKey)
                {
                    return Tuple.Create("retry", R(client, "PROMO_OWN_CODE"));
                }
                if (invite.Expiration < State.Now)
                {
                    return Tuple.Create("rejected", R(client, "PROMO_EXPIRED"));
                }
                if (client.Uses.Any(use => use.Accepted))
                {
                    return Tuple.Create("rejected", R(client, "PROMO_ONLY_NEW_CLIENTS"));
                }
                client.UsedPromoCode = code;
                client.InvitedBy = State.Client(invite.ClientId).PublicId;
                client.Points += Catalogue.Promo.InvitedClientPoints;
                invite.UsedBy.Add(client.Id);
                _host.Log(client + " used the invite code of " + State.Client(invite.ClientId));
                return Tuple.Create("accepted", R(client, "PROMO_ACCEPTED_INVITE", Catalogue.Promo.InvitedClientPoints));
            }
            return Tuple.Create("retry", R(client, "PROMO_UNKNOWN"));
        }

        private XElement GenerateInviteCode(Client client)
        {
            var invite = InviteCodeOf(client, true);
            return X.Response("generate-invite-friend-promo-code",
                new XElement("invite-friend-promo-code", X.A("code", invite.Code), X.A("expiration-timestamp", invite.Expiration)));
        }

        public InviteCode InviteCodeOf(Client client, bool create)
        {
            if (client.InviteCode != null && client.InviteCode.Expiration > State.Now)
            {
                return client.InviteCode;
            }
            if (!create)
            {
                return null;
            }
            int code;
            do
            {
                code = X.Int(State.RandomDigits(6));
            }
            while (State.InviteCodes.ContainsKey(code) || Catalogue.PromoCodes.Any(promo => promo.Code == code));
            client.InviteCode = new InviteCode { Code = code, ClientId = client.Id, Expiration = State.Now + Catalogue.Promo.InviteCodeDays * 86400000L };
            State.InviteCodes[code] = client.InviteCode;
            return client.InviteCode;
        }

        // ---- tokens ----

        private XElement GetBest2PayToken(Client client)
        {
            if (string.IsNullOrEmpty(client.Best2PayToken))
            {
                client.Best2PayToken = "b2p" + State.RandomToken(10);
            }
            return X.Response("get-best2pay-token", X.V("token", client.Best2PayToken));
        }

        private XElement GetPersonalUrlToken(Client client, XElement request)
        {
            var tokenType = X.Attr(request, "token-type");
            if (string.IsNullOrWhiteSpace(tokenType))
            {
                throw new ServerError("bad-request", "No token type");
            }
            string token;
            if (!client.UrlTokens.TryGetValue(tokenType, out token))
            {
                token = tokenType + "-" + client.PublicId + "-" + State.RandomToken(8);
                client.UrlTokens[tokenType] = token;
            }
            return X.Response("get-personal-url-token", X.V("token", token));
        }

        // ---- phone confirmation ----

        public XElement PhoneConfirmation(Client client)
        {
            var settings = Catalogue.PhoneConfirmation;
            return new XElement("phone-confirmation", X.A("required", settings.Required), X.A("confirmed", client.PhoneConfirmed), X.T("text", settings.Text));
        }

        private XElement RequestPhoneCode(Client client, XElement request)
        {
            var phone = (X.Attr(request, "phone") ?? "").Trim();
            var digits = X.Digits(phone);
            if (digits.Length < 10 || digits.Length > 15)
            {
                return X.Response("request-phone-confirmation-sms-code", X.A("result", "use-techsupport"), X.T("text", R(client, "PHONE_WRONG")));
            }
            var other = State.Clients.Values.FirstOrDefault(c => c != client && c.PhoneConfirmed && X.Digits(c.Phone) == digits && c.DeviceKey != client.DeviceKey);
            if (other != null)
            {
                return X.Response("request-phone-confirmation-sms-code", X.A("result", "phone-exists"), X.T("text", R(client, "PHONE_EXISTS")));
            }
            var now = State.Now;
            client.PhoneCodeRequests.RemoveAll(time => time < now - 3600000L);
            if (client.PhoneCodeRequests.Count >= Catalogue.PhoneConfirmation.MaxRequests)
            {
                return X.Response("request-phone-confirmation-sms-code", X.A("result", "use-techsupport"), X.T("text", R(client, "PHONE_TOO_MANY_CODES")));
            }
            client.PhoneCodeRequests.Add(now);
            client.PendingPhone = "+" + digits;
            client.PendingPhoneCode = State.RandomDigits(Catalogue.PhoneConfirmation.CodeLength);
            SendSms(client.PendingPhone, R(client, "SMS_PHONE_CODE", client.PendingPhoneCode), client.PendingPhoneCode, "phone-confirmation");
            return X.Response("request-phone-confirmation-sms-code", X.A("result", "code-sent"), X.T("text", R(client, "PHONE_CODE_SENT", client.PendingPhone)));
        }

        private XElement ConfirmPhone(Client client, XElement request)
        {
            var code = (X.Attr(request, "user-entered-confirmation-code") ?? "").Trim();
            if (client.PendingPhoneCode == null || code != client.PendingPhoneCode)
            {
                return X.Response("confirm-phone", X.A("accepted", false), X.T("text", R(client, "PHONE_WRONG_CODE")));
            }
            client.Phone = client.PendingPhone;
            client.PhoneConfirmed = true;
            client.PendingPhoneCode = null;
            var phoneQuestion = Catalogue.Questions.FirstOrDefault(question => question.Meta == "phone");
            if (phoneQuestion != null)
            {
                SetAnswer(client, phoneQuestion, client.Phone);
            }
            _host.Log(client + " confirmed phone " + client.Phone);
            return X.Response("confirm-phone", X.A("accepted", true), X.T("text", R(client, "PHONE_CONFIRMED")), PhoneConfirmation(client));
        }

        public void SendSms(string phone, string text, string code, string purpose)
        {
            State.Sms.Add(new SmsMessage { Phone = phone, Text = text, Code = code, Purpose = purpose, Time = State.Now });
            Console.WriteLine("[sms] to " + phone + ": " + text);
        }

        public void SetAnswer(Client client, SeedQuestion question, string value)
        {
            client.Answers[question.Id] = new PersonalAnswer { QuestionId = question.Id, Type = question.Type, Value = value };
            client.AnswersTimestamp = Math.Max(client.AnswersTimestamp + 1, State.Now);
        }

        // ---- classic delivery menu ----

        private XElement AddDeliveryOrder(Client client, XElement request)
        {
            var menu = Catalogue.Menu;
            var option = X.Attr(request.Element("delivery-option"), "type") ?? "delivery";
            var payment = X.Attr(request.Element("selected-payment-option"), "value") ?? "";
            var order = new DeliveryOrder { ClientId = client.Id, Option = option, PaymentOption = payment, Created = State.Now };
            var items = menu.Categories.SelectMany(category => category.Items).ToList();
            foreach (var element in request.Descendants("menu-item"))
            {
                var id = X.Int(X.Attr(element, "id"));
                var count = X.Int(X.Attr(element, "count"));
                var item = items.FirstOrDefault(i => i.Id == id);
                if (item == null || count <= 0)
                {
                    return Refused(client, "ORDER_UNKNOWN_ITEM");
                }
                order.Lines.Add(new OrderLine { Id = id, Title = item.Name, Count = count, Price = item.Price });
            }
            if (order.Lines.Count == 0)
            {
                return Refused(client, "ORDER_EMPTY");
            }
            foreach (var answer in request.Descendants("entered-answer"))
            {
                order.Answers[X.Int(X.Attr(answer, "question-id"))] = X.Text(answer, "answer") ?? "";
            }
            var questions = option == "delivery" ? menu.DeliveryQuestions : menu.PickupQuestions;
            var missing = questions.FirstOrDefault(question => question.Required && question.Type != "text-only"
                && (!order.Answers.ContainsKey(question.Id) || string.IsNullOrWhiteSpace(order.Answers[question.Id])));
            if (missing != null)
            {
                return Refused(client, "ORDER_MISSING_ANSWER", missing.Text);
            }
            if (!string.IsNullOrEmpty(payment) && !menu.PaymentOptions.Contains(payment))
            {
                return Refused(client, "ORDER_PAYMENT_OPTION");
            }
            var sum = order.Lines.Sum(line => (int)line.Price * line.Count);
            if (option == "delivery")
            {
                if (sum < menu.MinimalOrderAmount)
                {
                    return Refused(client, "ORDER_BELOW_MINIMUM", MinorMoney(menu.MinimalOrderAmount));
                }
                var zipQuestion = questions.FirstOrDefault(question => question.Meta == "zip");
                if (zipQuestion != null && menu.ZipCodes != null && menu.ZipCodes.Count > 0 && order.Answers.ContainsKey(zipQuestion.Id)
                    && !menu.ZipCodes.Contains(X.Int(order.Answers[zipQuestion.Id], -1)))
                {
                    return Refused(client, "ORDER_ZIP");
                }
                order.DeliveryCost = menu.FreeDeliveryFrom > 0 && sum >= menu.FreeDeliveryFrom ? 0 : menu.DeliveryCost;
            }
            order.Id = State.NewOrderId();
            order.Total = sum + order.DeliveryCost;
            order.Status = payment == "bank-card-app" ? "awaiting-payment" : "accepted";
            State.DeliveryOrders.Add(order);
            _host.Log(client + " ordered #" + order.Id + " for " + MinorMoney(order.Total) + " (" + option + ", " + payment + ")");
            return X.Response("add-delivery-order", X.A("accepted", true), X.A("order-id", order.Id),
                X.T("result-text", payment == "bank-card-app" ? R(client, "ORDER_PAY_NOW", order.Id, MinorMoney(order.Total)) : R(client, "ORDER_ACCEPTED", order.Id, MinorMoney(order.Total))));
        }

        private XElement Refused(Client client, string key, params object[] args)
        {
            return X.Response("add-delivery-order", X.A("accepted", false), X.A("order-id", 0), X.T("result-text", R(client, key, args)));
        }

        // ---- forms ----

        private XElement GetForm(Client client, XElement request)
        {
            var id = X.Int(X.Attr(request, "form-id"));
            var form = (Catalogue.Forms ?? new List<SeedForm>()).FirstOrDefault(f => f.Id == id);
            if (form == null)
            {
                throw new ServerError("bad-request", "Unknown form " + id);
            }
            return X.Response("get-form", X.A("form-id", form.Id), X.A("version", form.Version),
                X.T("header", form.Header), X.T("form-processing-text", form.ProcessingText), X.T("submit-button", form.SubmitButton),
                new XElement("fields", form.Fields.Select(field => new XElement("field",
                    X.A("id", field.Id), X.A("priority", field.Priority), X.A("required", field.Required), X.A("type", field.Type),
                    field.LinkedQuestionId == 0 ? null : X.A("linked-question-id", field.LinkedQuestionId),
                    X.T("value-to-show", field.Label),
                    field.ControlType == null ? null : X.T("control-type", field.ControlType),
                    new XElement("answers", (field.Answers ?? new List<SeedAnswer>()).Select(answer => X.T("answer", answer.Text, X.A("id", answer.Id), X.A("priority", answer.Priority))))))));
        }

        private XElement SubmitForm(Client client, XElement request)
        {
            var cardId = X.Int(X.Attr(request, "form-card-id"));
            if (cardId != 0)
            {
                return SubmitFormCard(client, request, cardId);
            }
            var id = X.Int(X.Attr(request, "form-id"));
            var form = (Catalogue.Forms ?? new List<SeedForm>()).FirstOrDefault(f => f.Id == id);
            if (form == null)
            {
                throw new ServerError("bad-request", "Unknown form " + id);
            }
            var filled = new FilledForm { Id = State.NewFilledFormId(), FormId = id, Version = X.Long(X.Attr(request, "version")), ClientId = client.Id, Time = State.Now };
            foreach (var element in request.Descendants("field"))
            {
                var fieldId = X.Int(X.Attr(element, "id"));
                var answers = element.Elements("answer").Select(answer => answer.Value).ToList();
                filled.Values[fieldId] = answers.Count > 0 ? string.Join(", ", answers) : (X.Text(element, "value") ?? "");
            }
            foreach (var field in form.Fields.Where(f => f.Required && f.Type != "text-block"))
            {
                string value;
                if (!filled.Values.TryGetValue(field.Id, out value) || string.IsNullOrWhiteSpace(value))
                {
                    return X.Response("submit-form", X.A("success", false), X.A("filled-form-id", 0), X.T("result-text", R(client, "FORM_MISSING_FIELD", field.Label)));
                }
            }
            foreach (var field in form.Fields.Where(f => f.LinkedQuestionId != 0 && filled.Values.ContainsKey(f.Id)))
            {
                var question = Catalogue.Questions.FirstOrDefault(q => q.Id == field.LinkedQuestionId);
                if (question != null && !string.IsNullOrWhiteSpace(filled.Values[field.Id]))
                {
                    SetAnswer(client, question, filled.Values[field.Id]);
                }
            }
            State.FilledForms.Add(filled);
            _host.Log(client + " filled form " + id + " as #" + filled.Id);
            return X.Response("submit-form", X.A("success", true), X.A("filled-form-id", filled.Id), X.T("result-text", form.ResultText));
        }

        private XElement SubmitFormCard(Client client, XElement request, int cardId)
        {
            var card = Catalogue.Card(cardId);
            if (card == null || card.Type != "form")
            {
                throw new ServerError("bad-request", "Unknown form card " + cardId);
            }
            var answers = new FormCardAnswers { CardId = cardId, Answers = new Dictionary<int, string>(), Time = State.Now };
            foreach (var answer in request.Elements("entered-answer"))
            {
                answers.Answers[X.Int(X.Attr(answer, "question-id"))] = X.Text(answer, "answer") ?? "";
            }
            var missing = card.Questions.FirstOrDefault(q => q.Required && q.Type != "text-only" && (!answers.Answers.ContainsKey(q.Id) || string.IsNullOrWhiteSpace(answers.Answers[q.Id])));
            if (missing != null)
            {
                return X.Response("submit-form", X.A("success", false), X.A("filled-form-id", 0), X.T("result-text", R(client, "FORM_MISSING_FIELD", missing.Text)));
            }
            client.FormCardAnswers.Add(answers);
            Sync.Reward(client, card, R(client, "REWARD_FORM", card.RewardPoints));
            return X.Response("submit-form", X.A("success", true), X.A("filled-form-id", State.NewFilledFormId()), X.T("result-text", card.ProcessingText ?? R(client, "FORM_THANKS")));
        }

        // ---- bills ----

        private XElement GetBills(Client client, XElement request)
        {
            var cardId = X.Int(X.Attr(request, "card-id"));
            var card = Catalogue.Card(cardId);
            if (card == null || card.Type != "bill-payment")
            {
                throw new ServerError("bad-request", "Unknown bill card " + cardId);
            }
            var bills = Catalogue.Bills.Where(bill => bill.Card == cardId).ToList();
            return X.Response("get-bills",
                X.T("header", card.Header ?? card.Title),
                X.T("payment-button-name", card.ButtonText ?? R(client, "BILL_PAY")),
                new XElement("categories", Catalogue.BillCategories.Where(category => bills.Any(bill => bill.Category == category.Id))
                    .Select(category => new XElement("category", X.A("id", category.Id), X.A("priority", category.Priority), X.T("name", category.Name)))),
                new XElement("bills", bills.Select(bill => Bill(client, bill))));
        }

        public decimal BillDue(Client client, SeedBill bill)
        {
            var paid = State.BillPayments.Where(payment => payment.ClientId == client.Id && payment.BillNumber == bill.Number).Sum(payment => payment.Amount);
            return Math.Max(0, bill.Total - paid);
        }

        private XElement Bill(Client client, SeedBill bill)
        {
            var due = BillDue(client, bill);
            var element = new XElement("bill", X.A("category-id", bill.Category), X.A("priority", bill.Priority),
                X.T("bill-number", client.PublicId + "-" + bill.Number, X.A("value", bill.Number)),
                X.T("name", bill.Name),
                bill.Description == null ? null : X.T("description", bill.Description),
                X.V("payment-enabled", due > 0),
                new XElement("total", X.A("visible-price", due), X.A("payment-price", due), X.A("editable", bill.Editable)),
                X.V("tech-name", bill.TechName),
                bill.BalanceHint == null ? null : X.T("balance-current-hint", bill.BalanceHint),
                X.T("current-bill", due > 0 ? R(client, "BILL_DUE", Money(due)) : R(client, "BILL_PAID"), X.A("value", due)));
            if (bill.Parts != null && bill.Parts.Count > 0)
            {
                element.Add(new XElement("detalization", bill.Parts.Select(part => X.T("bill-part", part.Title, X.A("priority", part.Priority), X.A("value", part.Value)))));
            }
            else if (bill.TariffName != null)
            {
                element.Add(new XElement("tariff", new XElement("current-tariff", X.A("header", bill.TariffHeader), X.A("name", bill.TariffName)),
                    new XElement("charge-period", X.A("name", bill.ChargePeriodName), X.A("value", bill.ChargePeriodValue))));
            }
            if (bill.Commission > 0)
            {
                element.Add(new XElement("commission", X.A("value", bill.Commission)));
            }
            return element;
        }

        // ---- account restore ----

        /// <summary>
        /// Moves the points of another client of the partner, found by its confirmed phone or the
        /// e-mail of its personal info, to the asking one.
        /// </summary>
        private XElement RestoreAccount(Client client, XElement request)
        {
            var email = (X.Text(request, "email") ?? "").Trim().ToLowerInvariant();
            var phone = X.Digits(X.Text(request, "phone"));
            var emailQuestion = Catalogue.Questions.FirstOrDefault(question => question.Meta == "email");
            var phoneQuestion = Catalogue.Questions.FirstOrDefault(question => question.Meta == "phone");
            var old = State.Clients.Values.Where(other => other != client && other.PartnerId == client.PartnerId).FirstOrDefault(other =>
                (email.Length > 0 && emailQuestion != null && (other.Answer(emailQuestion.Id) ?? "").Trim().ToLowerInvariant() == email)
                || (phone.Length >= 10 && (X.Digits(other.Phone) == phone || (phoneQuestion != null && X.Digits(other.Answer(phoneQuestion.Id)) == phone))));
            if (old == null)
            {
                return X.Response("restore-account", X.A("accepted", false),
                    X.T("text", email.Length > 0 ? R(client, "RESTORE_NO_EMAIL") : R(client, "RESTORE_NO_PHONE")));
            }
            var points = old.Points;
            client.Points += points;
            client.Visits += old.Visits;
            old.Points = 0;
            old.Visits = 0;
            foreach (var answer in old.Answers.Values.Where(answer => !client.Answers.ContainsKey(answer.QuestionId)))
            {
                client.Answers[answer.QuestionId] = answer;
            }
            client.AnswersTimestamp = Math.Max(client.AnswersTimestamp + 1, State.Now);
            _host.Log("restored " + points + " points of " + old + " to " + client);
            return X.Response("restore-account", X.A("accepted", true), X.T("text", R(client, "RESTORE_DONE", points)));
        }

        // ---- geofences ----

        private XElement GeofenceTriggered(XElement request)
        {
            var client = State.Client(X.Attr(request, "client-id"));
            if (client == null)
            {
                throw new ServerError("not-registered", "Unknown client");
            }
            var zoneId = X.Attr(request, "geofence-id");
            var zone = Catalogue.Geofences.Zones.FirstOrDefault(z => z.Id == zoneId);
            if (zone == null)
            {
                throw new ServerError("bad-request", "Unknown zone " + zoneId);
            }
            var now = State.Now;
            State.GeofenceVisits.Add(new GeofenceVisit { ClientId = client.Id, ZoneId = zoneId, ClientTimestamp = X.Long(X.Attr(request, "current-client-timestamp")), Time = now });
            var reply = X.Response("geofence-triggered");
            if (client.GeofencesPausedUntil <= now)
            {
                if (!string.IsNullOrEmpty(zone.Message))
                {
                    client.Outbox.Add(new OutMessage { Type = "text-plain", Text = zone.Message });
                }
                client.GeofencesPausedUntil = now + Catalogue.Geofences.PauseMinutes * 60000L;
                reply.Add(new XElement("disable-geofencing", X.A("until-timestamp", client.GeofencesPausedUntil)));
                _host.Log(client + " came near " + zoneId);
            }
            return reply;
        }

        // ---- gift certificates ----

        /// <summary>
        /// &lt;request type="buy-gift-certificate" certificate-id="" certificate-image-id="" delivery-email=""/&gt;:
        /// the certificate is ordered; it is issued and mailed once a payment of its price (certificate
        /// handler of the payment server) succeeds.
        /// </summary>
        private XElement BuyGiftCertificate(Client client, XElement request)
        {
            var itemId = X.Int(X.Attr(request, "certificate-id"));
            var imageId = X.Int(X.Attr(request, "certificate-image-id"));
            var email = (X.Attr(request, "delivery-email") ?? "").Trim();
            var item = Catalogue.GiftCertificates.Items.FirstOrDefault(i => i.Id == itemId);
            if (item == null || !Catalogue.GiftCertificates.Images.Any(image => image.Id == imageId))
            {
                return X.Response("buy-gift-certificate", X.A("accepted", false), X.T("result-text", R(client, "CERTIFICATE_UNKNOWN")));
            }
            if (!email.Contains("@"))
            {
                return X.Response("buy-gift-certificate", X.A("accepted", false), X.T("result-text", R(client, "CERTIFICATE_EMAIL")));
            }
            var order = new CertificateOrder { Id = State.NewCertificateId(), ClientId = client.Id, ItemId = itemId, ImageId = imageId, Email = email, Amount = item.Price, Time = State.Now };
            State.Certificates.Add(order);
            return X.Response("buy-gift-certificate", X.A("accepted", true), X.A("order-id", order.Id), X.A("amount", item.Price),
                X.T("result-text", R(client, "CERTIFICATE_PAY", Money(item.Price))));
        }
    }
}
