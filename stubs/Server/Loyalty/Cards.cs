// Stand-in of the loyalty server's card catalogue: which seed cards each client sees, and their XML in the sync reply.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using BackendLibrary.Backend.ModelFolder;
using Server.Seed;

namespace Server.Loyalty
{
    internal class Cards
    {
        private const long Day = 86400000L;

        private readonly Host _host;
        private readonly long _started = State.Now;

        public Cards(Host host)
        {
            _host = host;
        }

        private Catalogue Catalogue { get { return _host.Catalogue; } }

        public static string ImagePart(string kind, int id, long version)
        {
            return "kind=" + kind + "&id=" + id + "&v=" + version;
        }

        public long Expiration(SeedCard card)
        {
            return card.ExpiresInDays > 0 ? _started + card.ExpiresInDays * Day : 0;
        }

        public bool IsLoyaltyCard(int id)
        {
            return (Catalogue.BonusCard != null && Catalogue.BonusCard.Id == id)
                   || (Catalogue.DiscountCard != null && Catalogue.DiscountCard.Id == id)
                   || (Catalogue.PayWithPointsCard != null && Catalogue.PayWithPointsCard.Id == id);
        }

        public bool IsLocked(SeedCard card)
        {
            return (Catalogue.PromoCodes ?? new List<SeedPromoCode>()).Any(promo => promo.UnlocksCard == card.Id);
        }

        /// <summary>
        /// Whether the client has the card: null not at all, true shown, false hidden.
        /// </summary>
        public bool? Target(Client client, SeedCard card)
        {
            var now = State.Now;
            if (card.Districts != null && card.Districts.Count > 0 && !card.Districts.Contains(client.DistrictId))
            {
                return null;
            }
            var expiration = Expiration(card);
            if (expiration > 0 && expiration < now)
            {
                return null;
            }
            if (card.PeriodDays != null && card.PeriodDays.Count == 2 && _started + card.PeriodDays[1] * Day < now)
            {
                return null;
            }
            if (IsLocked(card) && !client.Unlocked.Contains(card.Id))
            {
                return null;
            }
            if (client.UsedOnce.Contains(card.Id))
            {
                return false;
            }
            if (card.Birthday)
            {
                return IsBirthdayTime(client);
            }
            if (card.ShownAfterVisits > 0)
            {
                return client.Visits >= card.ShownAfterVisits;
            }
            return !card.Hidden;
        }

        /// <summary>
        /// Within a week around the birthday of the client's personal info.
        /// </summary>
        public bool IsBirthdayTime(Client client)
        {
            var question = Catalogue.Questions.FirstOrDefault(q => q.Meta == "birthdate");
            DateTime birthday;
            if (question == null || !X.Date(client.Answer(question.Id), out birthday))
            {
                return false;
            }
            var today = DateTime.UtcNow.Date;
            foreach (var year in new[] { today.Year - 1, today.Year, today.Year + 1 })
            {
                var day = birthday.Month == 2 && birthday.Day == 29 && !DateTime.IsLeapYear(year) ? new DateTime(year, 2, 28) : new DateTime(year, birthday.Month, birthday.Day);
                if (Math.Abs((day - today).TotalDays) <= 7)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A catalogue text with the client's ids put in ({clientId}, {publicId}).
        /// </summary>
        private static string Personal(Client client, string text)
        {
            return (text ?? "").Replace("{clientId}", client.Id).Replace("{publicId}", client.PublicId.ToString(CultureInfo.InvariantCulture));
        }

        public long Version(Client client, SeedCard card)
        {
            int revision;
            client.Revision.TryGetValue(card.Id, out revision);
            return card.Version * 1000 + revision;
        }

        private XElement Common(Client client, SeedCard card)
        {
            var expiration = Expiration(card);
            var element = new XElement("coupon", X.A("card-id", card.Id), X.A("version", Version(client, card)), X.A("section-id", card.Section),
                X.A("image-url-part", card.Image ? ImagePart("card", card.Id, card.Version) : ""), X.A("type", card.Type));
            if (expiration > 0)
            {
                element.Add(X.A("expiration-timestamp", expiration));
            }
            element.Add(X.V("priority", card.Priority), X.T("previewtext", card.Title));
            if (card.ShortDescription != null)
            {
                element.Add(X.T("short-description", card.ShortDescription));
            }
            if (card.Details != null)
            {
                element.Add(X.T("offer-details", card.Details));
            }
            return element;
        }

        private XElement ActualPeriod(SeedCard card)
        {
            if (card.PeriodDays == null || card.PeriodDays.Count != 2)
            {
                return null;
            }
            return new XElement("actual-period", X.A("type", "interval"),
                new XElement("interval", X.A("begin-timestamp", _started + card.PeriodDays[0] * Day), X.A("end-timestamp", _started + card.PeriodDays[1] * Day)));
        }

        public string QrString(Client client, IssuedCode code, string type)
        {
            var pendingType = type == "present" ? PendingType.Present : type == "bonuscard" ? PendingType.BonusCard
                : type == "discountcard" ? PendingType.DiscountCard : PendingType.PayWithPointsCard;
            return new ValidationInformation(code.ClientCouponId, code.GenerationTimestamp, code.ServerId)
                .ToQrString(Catalogue.Partner.QrCodePrefix, pendingType, client.PublicId, code.CardId, 0);
        }

        /// <summary>
        /// The card's full description for the client (add and update lists).
        /// </summary>
        public XElement Coupon(Client client, SeedCard card, Validation validation)
        {
            if (card.Type == "present")
            {
                validation.PresentCode(client, card);
            }
            var element = Common(client, card);
            switch (card.Type)
            {
                case "present":
                    var code = validation.PresentCode(client, card);
                    element.Add(X.A("client-coupon-id", code.ClientCouponId), X.A("generation-timestamp", code.GenerationTimestamp), X.A("server-id", code.ServerId));
                    if (card.BalanceId != 0)
                    {
                        element.Add(X.A("balance-id", card.BalanceId));
                    }
                    element.Add(new XElement("coupon-price", X.A("value", card.Price), X.A("visible", card.PriceVisible ?? true)));
                    if (card.ShowTimer)
                    {
                        element.Add(new XElement("show-timer-on-validation-screen"));
                    }
                    if (card.CustomPriceText != null)
                    {
                        element.Add(X.T("custom-text-price", card.CustomPriceText));
                    }
                    if (card.DigitalCode)
                    {
                        element.Add(new XElement("digital-validation-code", X.A("value", validation.DigitalCode(code)), X.A("qrcode-string", QrString(client, code, "present"))));
                    }
                    element.Add(X.V("move-to-hidden-after-use", card.MoveToHiddenAfterUse ?? true));
                    element.Add(ActualPeriod(card));
                    if (card.UnableReason != null)
                    {
                        element.Add(new XElement("use-conditions", X.T("unable-custom-reason", card.UnableReason)));
                    }
                    else if (card.EnableFromDays != null)
                    {
                        element.Add(new XElement("use-conditions", new XElement("enable-interval", X.A("begin-timestamp", _started + card.EnableFromDays.Value * Day))));
                    }
                    if (card.LinkedItems != null && card.LinkedItems.Count > 0)
                    {
                        element.Add(new XElement("digital-ordering-linked-items", card.LinkedItems.Select(id => new XElement("item", X.A("id", id)))));
                    }
                    break;
                case "offer":
                    if (card.Button != null)
                    {
                        element.Add(X.A("token-type", card.TokenType ?? ""));
                        element.Add(new XElement("open-url-button-offer", X.A("open-in-full-brower", card.Button.FullBrowser), X.T("text", card.Button.Text), X.T("url", card.Button.Url)));
                    }
                    if (card.Call != null)
                    {
                        element.Add(new XElement("call-button-offer", X.T("text", card.Call.Text), X.T("phone", card.Call.Phone)));
                    }
                    element.Add(ActualPeriod(card));
                    break;
                case "invite-friend":
                    element.Add(X.T("header", card.Header), X.T("walltext", card.WallText), X.T("lplink", card.LpLink),
                        X.T("qrcode-link", card.QrCodeLink), X.T("sms-text", card.SmsText),
                        new XElement("bonuses", (card.Bonuses ?? new List<SeedBonus>()).Select(bonus =>
                            X.T("bonus", bonus.Text, X.A("priority", bonus.Priority), bonus.Points > 0 ? X.A("you-will-get-points", bonus.Points) : null))),
                        new XElement("networks-list", (card.Networks ?? new List<string>()).Select(network => new XElement(network))),
                        new XElement("walltexts", (card.WallTexts ?? new List<SeedWallText>()).Select(text =>
                            X.T("walltext", text.Text, X.A("link-tail", text.LinkTail ?? ""), X.A("long-text", text.Long)))));
                    break;
                case "open-url":
                    element.Add(X.A("open-in-full-browser", card.FullBrowser), X.A("token-type", card.TokenType ?? ""));
                    if (card.TriggerUrl != null || card.TriggerHtml != null)
                    {
                        element.Add(new XElement("trigger", X.T("navigating-url", card.TriggerUrl ?? ""), X.T("html-regex", card.TriggerHtml ?? "")));
                    }
                    element.Add(new XElement("buttons", (card.Buttons ?? new List<SeedButton>()).Select(button => new XElement("open-url-button", X.A("priority", button.Priority),
                        X.T("text", button.Text), X.T("url", Personal(client, button.Url)), button.Id == null ? null : X.T("id", button.Id)))));
                    break;
                case "make-call":
                    element.Add(new XElement("buttons", (card.Buttons ?? new List<SeedButton>()).Select(button => new XElement("call-button", X.A("priority", button.Priority),
                        X.T("text", button.Text), X.T("phone", button.Phone)))));
                    break;
                case "follow-group-facebook":
                case "follow-instagram":
                    element.Add(X.T("success-message", card.SuccessMessage), X.T("link", card.Link), X.T("group-id", card.GroupId));
                    break;
                case "follow-group-vkontakte":
                case "tripadvisor-review":
                    element.Add(X.T("success-message", card.SuccessMessage), X.T("link", card.Link));
                    break;
                case "pos-on-map":
                    element.Add(LoyaltyServer.Outlets(Catalogue.Outlets.Where(outlet => card.Outlets == null || card.Outlets.Contains(outlet.Id))));
                    break;
                case "enter-promo-code":
                    element.Add(X.T("text-to-ask-promo-code", card.TextToAsk));
                    break;
                case "menu":
                    element.Add(X.V("digital-ordering-module", card.DigitalOrdering));
                    break;
                case "pay-by-sms":
                    element.Add(X.T("payment-button-text", card.ButtonText), X.T("sms-payment-details", card.SmsDetails), X.V("default-sum", card.DefaultSum),
                        new XElement("sms", X.A("phone", card.SmsPhone), X.A("text", Personal(client, card.SmsPaymentText))));
                    break;
                case "show-qr-code":
                    element.Add(X.T("qr-code", Personal(client, card.QrCode)), X.T("text", card.Text));
                    break;
                case "form":
                    element.Add(X.T("header", card.Header), X.T("submit-button", card.SubmitButton), X.T("form-processing-text", card.ProcessingText),
                        LoyaltyServer.Questions("questions", card.Questions));
                    break;
                case "make-payment":
                    element.Add(X.V("payment-price-suggest", card.PriceSuggest), X.T("payment-purpose-text", card.PurposeText),
                        new XElement("payment-purposes", (card.Purposes ?? new List<SeedPurpose>()).Select(purpose => X.T("payment-purpose", purpose.Text, X.A("id", purpose.Id)))));
                    if (card.Commission > 0)
                    {
                        element.Add(new XElement("commission", X.A("value", card.Commission)));
                    }
                    break;
            }
            return element;
        }

        /// <summary>
        /// A card in a move list (presents carry their current code).
        /// </summary>
        public XElement Move(Client client, SeedCard card, Validation validation)
        {
            var element = new XElement("coupon", X.A("card-id", card.Id), X.A("type", card.Type));
            if (card.Type == "present")
            {
                var code = validation.PresentCode(client, card);
                element.Add(X.A("client-coupon-id", code.ClientCouponId), X.A("generation-timestamp", code.GenerationTimestamp), X.A("server-id", code.ServerId));
            }
            return element;
        }

        public XElement LoyaltyCard(Client client, string name, SeedLoyaltyCard card, Validation validation)
        {
            if (card == null)
            {
                return null;
            }
            var element = new XElement(name, X.A("card-id", card.Id), X.A("version", card.Version), X.A("section-id", card.Section),
                X.A("image-url-part", card.Image ? ImagePart("card", card.Id, card.Version) : ""),
                X.V("priority", card.Priority), X.T("previewtext", card.Title));
            switch (name)
            {
                case "bonuscard":
                    element.Add(X.T("text-to-show-on-validation-screen", card.ValidationText),
                        new XElement("purchase", X.A("min", card.Min), X.A("max", card.Max)), X.V("multiplier", card.Multiplier));
                    break;
                case "discountcard":
                    element.Add(X.T("text-to-show-on-validation-screen", card.ValidationText), new XElement("discount", X.A("percent", card.Percent)));
                    break;
                default:
                    element.Add(new XElement("purchase", X.A("min", card.Min), X.A("max", card.Max)), X.V("multiplier", card.Multiplier),
                        X.T("short-title", card.ShortTitle), X.T("description", card.Description), X.T("sum-enter-text", card.SumEnterText),
                        X.T("qr-code-screen-text", card.QrText), X.T("points-to-amount-conversion-rate", card.Rate.ToString("0.0###", CultureInfo.InvariantCulture)));
                    break;
            }
            element.Add(new XElement("validation-codes", validation.LoyaltyPool(client, name, card.Id).Select(code =>
                new XElement("validation", X.A("client-coupon-id", code.ClientCouponId), X.A("generation-timestamp", code.GenerationTimestamp), X.A("server-id", code.ServerId)))));
            return element;
        }

        public XElement Section(SeedSection section)
        {
            var element = new XElement("section", X.A("id", section.Id), X.A("version", section.Version), X.A("priority", section.Priority));
            if (section.Parent == 0)
            {
                element.Add(X.A("type", "parent"));
                if (section.MainScreenCardsMaxCount > 0)
                {
                    element.Add(X.A("main-screen-cards-max-count", section.MainScreenCardsMaxCount));
                }
            }
            else
            {
                element.Add(X.A("type", "child"), X.A("parent-section-id", section.Parent), X.A("need-to-load-image", section.Image), X.A("wide", section.Wide));
                if (section.Image)
                {
                    element.Add(X.A("image-url-part", ImagePart("section", section.Id, section.Version)));
                }
                if (section.BackgroundColor != null)
                {
                    element.Add(X.A("background-color", section.BackgroundColor));
                }
                if (section.TextColor != null)
                {
                    element.Add(X.A("text-color", section.TextColor));
                }
            }
            element.Add(new XCData(section.Title));
            return element;
        }
    }
}
