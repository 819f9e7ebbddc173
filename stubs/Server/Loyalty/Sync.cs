// Stand-in of the loyalty server's sync: takes what happened on the device and answers with the client's changes since what it knows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Server.Seed;

namespace Server.Loyalty
{
    internal class Sync
    {
        private readonly Host _host;
        private readonly LoyaltyServer _loyalty;

        public Sync(Host host, LoyaltyServer loyalty)
        {
            _host = host;
            _loyalty = loyalty;
        }

        private Catalogue Catalogue { get { return _host.Catalogue; } }
        private State State { get { return _host.State; } }
        private Cards Cards { get { return _loyalty.Cards; } }
        private Validation Validation { get { return _loyalty.Validation; } }

        public XElement Answer(Client client, XElement request)
        {
            var uses = request.Element("uses") == null ? new List<XElement>() : request.Element("uses").Elements("use").Select(use => Validation.RecordFromApp(client, use)).ToList();
            TakeFeedbacks(client, request);
            TakePromoCode(client, request);
            TakeSettings(client, request);
            TakePersonalInfo(client, request);
            TakePosts(client, request);
            var likes = TakeLikes(client, request);
            TakeTrigger(client, request);

            var now = State.Now;
            client.LastSyncServerTimestamp = now;
            var versions = request.Element("versions");
            var response = X.Response("sync", X.A("current-server-timestamp", now), new XElement("points", X.A("amount", client.Points)));

            var targets = Catalogue.AllCards().Select(card => new { Card = card, Shown = Cards.Target(client, card) }).Where(t => t.Shown.HasValue).ToList();
            foreach (var target in targets.Where(t => t.Card.Type == "present"))
            {
                Validation.PresentCode(client, target.Card);
            }

            if (X.Long(X.Attr(versions, "texts")) != _loyalty.TextsVersion(client))
            {
                response.Add(new XElement("update-texts-i18n"));
            }
            if (X.Long(X.Attr(versions, "partner-info")) != State.PartnerInfoVersion)
            {
                response.Add(new XElement("update-partner-info"));
            }
            if (targets.Any(t => t.Card.Type == "menu" && !t.Card.DigitalOrdering) && X.Long(X.Attr(versions, "menu")) != Catalogue.Menu.Version)
            {
                response.Add(new XElement("update-menu"));
            }
            if (targets.Any(t => t.Card.Type == "gift-certificate-card") && X.Long(X.Attr(versions, "gift-certificates")) != Catalogue.GiftCertificates.Version)
            {
                response.Add(new XElement("update-gift-certificates"));
            }
            if (X.Long(X.Attr(versions, "geofences")) != Catalogue.Geofences.Version)
            {
                response.Add(new XElement("update-geofences"));
            }
            if (targets.Any(t => t.Card.Type == "menu" && t.Card.DigitalOrdering) && client.FetchedProcessesVersion != State.ProcessesVersion)
            {
                response.Add(new XElement("update-digital-ordering-processes"));
            }

            var welcome = Catalogue.AllCards().FirstOrDefault(card => card.Welcome && Cards.Target(client, card).HasValue);
            var startPresent = new XElement("start-present", X.A("start-present-id", welcome == null ? 0 : welcome.Id),
                X.A("can-use-now", welcome != null && !client.UsedOnce.Contains(welcome.Id)));
            if (welcome != null && client.UsedOnce.Contains(welcome.Id))
            {
                startPresent.Add(new XCData(_loyalty.R(client, "WELCOME_USED")));
            }
            response.Add(startPresent);
            if (client.LastOutletId > 0)
            {
                response.Add(new XElement("last-sales-outlet", X.A("id", client.LastOutletId)));
            }
            var birthday = targets.FirstOrDefault(t => t.Card.Birthday && t.Shown == true);
            if (birthday != null)
            {
                response.Add(new XElement("birthday-present", X.A("birthday-present-id", birthday.Card.Id)));
            }
            var invite = _loyalty.InviteCodeOf(client, false);
            if (invite != null)
            {
                response.Add(new XElement("invite-friend-promo-code", X.A("code", invite.Code), X.A("expiration-timestamp", invite.Expiration)));
            }
            if (likes.Count > 0)
            {
                response.Add(new XElement("social-networks-likes", likes));
            }
            response.Add(client.Wipes.Select(type => new XElement("wipe", X.A("type", type))));
            client.Wipes.Clear();
            if (Catalogue.Release != null)
            {
                response.Add(new XElement("update", X.A("type", "polite"), X.A("version", Catalogue.Release.Version),
                    X.A("build", Catalogue.Release.Build), X.A("url", Catalogue.Release.Url)));
            }
            response.Add(new XElement("features", Catalogue.Features.Select(feature => new XElement("feature", X.A("name", feature)))));
            response.Add(new XElement("balances", (Catalogue.Balances ?? new List<SeedBalance>()).Select(balance =>
                new XElement("balance", X.A("id", balance.Id), X.A("type", balance.Type), X.A("value", BalanceValue(client, balance))))));
            response.Add(_loyalty.PhoneConfirmation(client));
            response.Add(X.V("subscription-to-push", client.SubscriptionToPush));
            response.Add(X.V("show-leave-comment-in-app-store-messagebox", client.Visits >= 3 && (client.RateAppAnswer == null || client.RateAppAnswer == "later" || client.RateAppAnswer == "none")));
            response.Add(X.V("user-validated-present", client.Uses.Any(use => use.Accepted && use.Type == "present")));
            response.Add(X.V("user-validated-bonuscard", client.Uses.Any(use => use.Accepted && use.Type == "bonuscard")));
            if (State.PromoCodePrompt && client.UsedPromoCode == 0)
            {
                response.Add(new XElement("enter-promo-code", X.A("enabled", true),
                    X.T("text-to-ask-promo-code", _loyalty.R(client, "PROMO_ENTER")), X.T("text-do-you-have-promo-code", _loyalty.R(client, "PROMO_DO_YOU_HAVE"))));
            }
            response.Add(new XElement("current-personal-info", X.A("last-edit-timestamp", client.AnswersTimestamp),
                client.Answers.Values.OrderBy(answer => answer.QuestionId).Select(answer => new XElement("entered-answer",
                    X.A("question-id", answer.QuestionId), X.A("type", answer.Type), X.T("answer", answer.Value)))));
            response.Add(new XElement("uses", uses));
            response.Add(Cards.LoyaltyCard(client, "bonuscard", Catalogue.BonusCard, Validation));
            response.Add(Cards.LoyaltyCard(client, "discountcard", Catalogue.DiscountCard, Validation));
            response.Add(Cards.LoyaltyCard(client, "pay-with-points-card", Catalogue.PayWithPointsCard, Validation));
            response.Add(SectionChanges(request));
            response.Add(CardChanges(client, request, targets.Select(t => Tuple.Create(t.Card, t.Shown.Value)).ToList()));
            response.Add(new XElement("log-server", X.A("url", _host.BaseUrl + "/log")));
            response.Add(new XElement("image-servers", new XElement("image-server", X.A("url", _host.BaseUrl + "/images/"), X.A("priority", 10))));
            response.Add(new XElement("payment-processing-server", X.A("url", _host.BaseUrl + "/pps/"), X.A("payment-gate-min-amount", Catalogue.Payments.MinAmount)));
            response.Add(new XElement("user-data-server", X.A("url", _host.BaseUrl + "/userdata")));
            response.Add(new XElement("time-zone-info", X.A("offset", Catalogue.TimeZone)));
            response.Add(new XElement("logs", X.A("level", Catalogue.LogLevel)));
            response.Add(new XElement("messages", client.Outbox.Select(Message)));
            client.Outbox.Clear();
            return response;
        }

        private int BalanceValue(Client client, SeedBalance balance)
        {
            switch (balance.Type)
            {
                case "visits":
                    return client.Visits;
                case "presents":
                    return client.Uses.Count(use => use.Accepted && use.Type == "present");
                default:
                    return 0;
            }
        }

        private XElement SectionChanges(XElement request)
        {
            var known = Known(request, "known-sections", "section");
            var sections = Catalogue.Sections.Items;
            var element = new XElement("sections", X.A("wp-fixed-section-id", 0), X.A("offers-section-id", Catalogue.Sections.OffersSectionId),
                X.A("presents-section-id", Catalogue.Sections.PresentsSectionId));
            element.Add(new XElement("add", sections.Where(section => !known.ContainsKey(section.Id)).Select(Cards.Section)));
            element.Add(new XElement("update", sections.Where(section => known.ContainsKey(section.Id) && known[section.Id] != section.Version).Select(Cards.Section)));
            element.Add(new XElement("remove", known.Keys.Where(id => !sections.Any(section => section.Id == id)).Select(id => new XElement("section", X.A("id", id)))));
            return element;
        }

        private static Dictionary<int, long> Known(XElement request, string list, string item)
        {
            var known = new Dictionary<int, long>();
            var listElement = request.Element(list);
            if (listElement != null)
            {
                foreach (var element in listElement.Elements(item))
                {
                    known[X.Int(X.Attr(element, "id"))] = X.Long(X.Attr(element, "version"));
                }
            }
            return known;
        }

        /// <summary>
        /// The cards the client does not know yet, those changed since the version it has, the ones
        /// to move between shown and hidden, and those it must drop.
        /// </summary>
        private XElement CardChanges(Client client, XElement request, List<Tuple<SeedCard, bool>> targets)
        {
            var known = Known(request, "known-cards", "card");
            var hiddenAdd = new XElement("add");
            var hiddenUpdate = new XElement("update");
            var hiddenRemove = new XElement("remove");
            var toShown = new XElement("from-hidden-to-shown");
            var shownAdd = new XElement("add");
            var shownUpdate = new XElement("update");
            var shownRemove = new XElement("remove");
            var toHidden = new XElement("from-shown-to-hidden");
            foreach (var target in targets)
            {
                var card = target.Item1;
                var shown = target.Item2;
                long knownVersion;
                if (!known.TryGetValue(card.Id, out knownVersion))
                {
                    (shown ? shownAdd : hiddenAdd).Add(Cards.Coupon(client, card, Validation));
                    client.Placement[card.Id] = shown;
                    continue;
                }
                bool placed;
                if (!client.Placement.TryGetValue(card.Id, out placed))
                {
                    placed = shown;
                }
                var changed = knownVersion != Cards.Version(client, card);
                if (placed != shown)
                {
                    if (shown)
                    {
                        toShown.Add(Cards.Move(client, card, Validation));
                    }
                    else
                    {
                        toHidden.Add(Cards.Move(client, card, Validation));
                    }
                    if (changed)
                    {
                        shownUpdate.Add(Cards.Coupon(client, card, Validation));
                    }
                }
                else if (changed)
                {
                    (shown ? shownUpdate : hiddenUpdate).Add(Cards.Coupon(client, card, Validation));
                }
                client.Placement[card.Id] = shown;
            }
            foreach (var id in known.Keys.Where(id => !Cards.IsLoyaltyCard(id) && !targets.Any(t => t.Item1.Id == id)).ToList())
            {
                bool placed;
                var hasPlacement = client.Placement.TryGetValue(id, out placed);
                if (!hasPlacement || placed)
                {
                    shownRemove.Add(new XElement("coupon", X.A("card-id", id)));
                }
                if (!hasPlacement || !placed)
                {
                    hiddenRemove.Add(new XElement("coupon", X.A("card-id", id)));
                }
                client.Placement.Remove(id);
            }
            return new XElement("coupons",
                new XElement("hidden", hiddenAdd, hiddenUpdate, hiddenRemove, toShown),
                new XElement("shown", shownAdd, shownUpdate, shownRemove, toHidden));
        }

        private static XElement Message(OutMessage message)
        {
            var element = new XElement("message", X.A("type", message.Type));
            if (message.Expiration > 0)
            {
                element.Add(X.A("expiration-timestamp", message.Expiration));
            }
            switch (message.Type)
            {
                case "text-with-points":
                case "points-only":
                    element.Add(X.A("points", message.Points), X.A("points-string", message.PointsString ?? ""));
                    break;
                case "text-with-card":
                    element.Add(X.A("card-id", message.CardId));
                    break;
                case "text-with-url":
                    element.Add(X.A("url", message.Url));
                    if (message.ButtonText != null)
                    {
                        element.Add(X.A("button-text", message.ButtonText));
                    }
                    break;
                case "text-with-phone-number":
                    element.Add(X.A("phone", message.Phone));
                    break;
                case "feedback-form":
                    if (message.ClientCouponId != 0)
                    {
                        element.Add(X.A("client-coupon-id", message.ClientCouponId));
                    }
                    if (message.OrderId != 0)
                    {
                        element.Add(X.A("order-id", message.OrderId));
                    }
                    element.Add(X.A("feedback-type", message.FeedbackType ?? "default"));
                    break;
            }
            if (message.Type != "points-only")
            {
                element.Add(new XCData(message.Text ?? ""));
            }
            return element;
        }

        // ---- what the device reports ----

        private void TakeFeedbacks(Client client, XElement request)
        {
            var feedbacks = request.Element("feedbacks");
            if (feedbacks == null)
            {
                return;
            }
            foreach (var feedback in feedbacks.Elements("feedback"))
            {
                var record = new FeedbackRecord
                {
                    Type = X.Attr(feedback, "type"),
                    Grade = X.Int(X.Attr(feedback, "grade")),
                    ClientCouponId = X.Int(X.Attr(feedback, "client-coupon-id")),
                    OrderId = X.Int(X.Attr(feedback, "order-id")),
                    OutletId = X.Int(X.Attr(feedback, "sales-outlet-id")),
                    Timestamp = X.Long(X.Attr(feedback, "timestamp")),
                    Text = feedback.Value
                };
                if (client.Feedbacks.Any(f => f.Timestamp == record.Timestamp && f.Text == record.Text && f.Grade == record.Grade))
                {
                    continue;
                }
                client.Feedbacks.Add(record);
                if (record.OutletId > 0)
                {
                    client.LastOutletId = record.OutletId;
                }
                _host.Log(client + " left feedback " + record.Grade + ": " + record.Text);
            }
        }

        private void TakePromoCode(Client client, XElement request)
        {
            var code = X.Int(X.Tag(request, "promo-code"));
            if (code > 0 && client.UsedPromoCode != code)
            {
                var result = _loyalty.ApplyPromoCode(client, code);
                if (result.Item1 != "retry")
                {
                    client.Outbox.Add(new OutMessage { Type = "text-plain", Text = result.Item2 });
                }
            }
        }

        private void TakeSettings(Client client, XElement request)
        {
            var push = request.Element("subscription-to-push");
            if (push != null && X.Bool(X.Attr(push, "changed")))
            {
                client.SubscriptionToPush = X.Bool(X.Attr(push, "value"), true);
            }
            var token = X.Tag(request, "device-token");
            if (!string.IsNullOrEmpty(token))
            {
                client.DeviceToken = token;
            }
            var rate = X.Tag(request, "rate-app-answer");
            if (!string.IsNullOrEmpty(rate))
            {
                client.RateAppAnswer = rate;
            }
        }

        /// <summary>
        /// Answers edited on the device replace the server's when they are newer.
        /// </summary>
        private void TakePersonalInfo(Client client, XElement request)
        {
            var info = request.Element("personal-info");
            if (info == null)
            {
                return;
            }
            var timestamp = X.Long(X.Attr(info, "last-edit-timestamp"));
            if (timestamp < client.AnswersTimestamp)
            {
                return;
            }
            foreach (var answer in info.Elements("entered-answer"))
            {
                var id = X.Int(X.Attr(answer, "question-id"));
                var question = Catalogue.Questions.FirstOrDefault(q => q.Id == id);
                if (question != null)
                {
                    client.Answers[id] = new PersonalAnswer { QuestionId = id, Type = question.Type, Value = X.Text(answer, "answer") ?? "" };
                }
            }
            client.AnswersTimestamp = Math.Max(timestamp, client.AnswersTimestamp);
        }

        private void TakePosts(Client client, XElement request)
        {
            var posts = request.Element("social-posts");
            if (posts == null)
            {
                return;
            }
            foreach (var post in posts.Elements("post"))
            {
                client.Posts.Add(new SocialPostRecord { Network = X.Attr(post, "network"), Text = post.Value, Time = State.Now });
            }
        }

        /// <summary>
        /// Likes and follows done on the device; each is acknowledged (the app then forgets it) and
        /// the card's reward is given once.
        /// </summary>
        private List<XElement> TakeLikes(Client client, XElement request)
        {
            var acknowledged = new List<XElement>();
            var likes = request.Element("likes");
            if (likes == null)
            {
                return acknowledged;
            }
            foreach (var like in likes.Elements("like"))
            {
                var network = X.Attr(like, "network");
                var cardId = X.Int(X.Attr(like, "card-id"));
                client.Likes.Add(new LikeRecord { Network = network, CardId = cardId, PageId = X.Attr(like, "page-id"), Time = State.Now });
                var card = Catalogue.Card(cardId);
                if (card != null)
                {
                    Reward(client, card, card.SuccessMessage ?? _loyalty.R(client, "REWARD_LIKE", card.RewardPoints));
                }
                var replyNetwork = network == "facebook" ? "fb" : network == "vkontakte" ? "vk" : network;
                acknowledged.Add(new XElement("like", X.A("network", replyNetwork), X.A("card-id", cardId)));
                _host.Log(client + " reported " + network + " like of card " + cardId);
            }
            return acknowledged;
        }

        private void TakeTrigger(Client client, XElement request)
        {
            var trigger = request.Element("open-url-trigger");
            var card = trigger == null ? null : Catalogue.Card(X.Int(X.Attr(trigger, "card-id")));
            if (card != null && card.Type == "open-url")
            {
                Reward(client, card, _loyalty.R(client, "REWARD_TRIGGER", card.RewardPoints));
            }
        }

        /// <summary>
        /// The card's points for an action, once per client, with a message.
        /// </summary>
        public void Reward(Client client, SeedCard card, string text)
        {
            if (card.RewardPoints <= 0 || !client.Rewarded.Add(card.Id))
            {
                return;
            }
            client.Points += card.RewardPoints;
            client.Outbox.Add(new OutMessage { Type = "text-with-points", Text = text, Points = card.RewardPoints, PointsString = _loyalty.R(client, "POINTS_WORD") });
        }
    }
}
