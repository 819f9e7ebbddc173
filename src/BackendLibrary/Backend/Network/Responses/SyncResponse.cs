/*
 * Turns a sync reply from the server, held as XML under the base class's RootElement, into typed
 * values that other code reads from this object's properties. Parse walks the root in one fixed
 * order: scalar attributes and update flags, then optional blocks, personal answers, pending uses,
 * loyalty cards, sections, hidden and shown coupons, server addresses, log level and finally
 * messages. Each block is handed to a private helper. Some helpers only read XML, while others
 * read or change the shared Engine.Instance.Model: likes are removed from it during parsing, and
 * removals or hidden/shown moves are resolved against cards and sections it already holds. Section
 * parsing reads OffersSectionId, so that attribute has to be set before ParseSections runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.Backend.ModelFolder.Internal;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.LogFolder;
using BackendLibrary.SocialNetworks;
using System.Globalization;
using MakePaymentCard = TorriDor.ModelFolder.Cards.Coupons.MakePaymentCard;

namespace BackendLibrary.Backend.Network.Responses {
    /// <summary>
    /// Holds one sync reply. Its public members are filled by Parse, and a member whose element is
    /// absent keeps its default unless Parse assigns an explicit fallback.
    /// </summary>
    public class SyncResponse : Response {

        /// <summary>
        /// Bit flags for the wipes the server requested, combined by ParseWipeElement. The field
        /// keeps the enum's zero value when the reply has no wipe element.
        /// </summary>
        public Wipe Wipe;

        #region properties
        /// <summary>
        /// Raw integer from the root's current-server-timestamp attribute, stored without unit
        /// conversion.
        /// </summary>
        public long CurrentServerTimestamp { get; set; }
        public int PointsAmount { get; set; }
        public bool SubscriptionToPush { get; set; }
        public LogLevel LogLevel { get; set; }
        public UpdateInfo UpdateInfo { get; set; }
        public int BirthdayPresentId { get; set;}
        public int StartPresentId { get; set; }
        public bool CanUseStartPresentNow { get; set; }
        public string CantUseStartPresentReason { get; set; }
        public bool AskToLeaveMarketFeedback { get; set; }
        /// <summary>
        /// Coupon changes for the hidden group. Added and updated cards are new objects built from
        /// XML, while removed cards are objects the model already holds.
        /// </summary>
        public List<Card> HiddenAddCards { get; set; }
        public List<Card> HiddenRemoveCards { get; set; }
        public List<Card> HiddenUpdateCards { get; set; }
        /// <summary>
        /// Cards moving between groups are also existing model objects, not new instances. Presents
        /// among them may have had their validation info replaced in place by ParseCardsFromTo.
        /// </summary>
        public List<Card> FromHiddenToShownCards { get; set; }
        public List<Card> ShownAddCards { get; set; }
        public List<Card> ShownRemoveCards { get; set; }
        public List<Card> ShownUpdateCards { get; set; }
        public List<Card> FromShownToHiddenCards { get; set; }


        /// <summary>
        /// Stays null when the reply has no features element. Balances is different: Parse always
        /// sets it to a list.
        /// </summary>
        public List<String> Features { get; set; }
        public List<Balance> Balances { get; set; }

        public BonusCard BonusCard { get; set; }
        public DiscountCard DiscountCard { get; set; }
        public PayWithPointsCard PayWithPointsCard { get; set; }
        public List<PendingResponse> PendingResponses { get; set; }
        public List<ServerMessage> Messages { get; set; }
        public List<EnteredAnswer> EnteredAnswers { get; set; }
        public bool PromoCodeEnabled { get; set; }
        public string TextToAskPromoCode { get; set; }
        public string TextDoYouHavePromoCode { get; set; }
        public bool UserValidatedPresent { get; set; }
        public bool UserValidatedBonusCard { get; set; }
        /// <summary>
        /// Taken from the sections element's wp-fixed-section-id attribute, which Parse reads
        /// without a presence check.
        /// </summary>
        public int WindowsPhoneFixedSectionId { get; set; }
        public List<Section> SectionsToAdd { get; set; }
        public List<Section> SectionsToRemove { get; set; }
        public List<Section> SectionsToUpdate { get; set; }
        public bool NeedToUpdateTexts { get; set; }
        public bool NeedToUpdatePartnerInfo { get; set; }
        public bool NeedToUpdateMenu { get; set; }
        public bool NeedToUpdateGiftCertificates { get; set; }
        public bool NeedToUpdateProcesses { get; set; }

        public InviteFriendPromoCode InviteFriendPromoCode { get; set; }
        public PhoneConfirmation PhoneConfirmation { get; set; }
        /// <summary>
        /// -1 when the reply names no last sales outlet, or when that element has no id attribute.
        /// </summary>
        public int LastOutletId { get; set; }
        /// <summary>
        /// Both section ids stay 0 when the sections element lacks the matching attribute.
        /// </summary>
        public int OffersSectionId { get; set; }
        public int PresentsSecionId { get; set; }
        public string LogServer { get; set; }
        public List<ImageServer> ImageServers { get; set; }
        /// <summary>
        /// Url of the payment processing server, or an empty string when that element is absent.
        /// </summary>
        public string PPServer;
        public string UserDataServerAddress;
        public long UserDataLastEditTimestamp { get; set; }
        public bool NeedToUpdateGeozones { get; set; }
        /// <summary>
        /// Minimum amount for the payment gate, parsed with the invariant culture. It is 0 when
        /// either the server element or its payment-gate-min-amount attribute is absent.
        /// </summary>
        public decimal PPServerGateMinAmount;
        /// <summary>
        /// Offset string taken from time-zone-info. "UTC+03:00" is used when that element is
        /// absent.
        /// </summary>
        public string TimeZoneOffset { get; set; }
        #endregion

        /// <summary>
        /// Passes the raw response string to the base Response. The properties of this class are
        /// set only by Parse.
        /// </summary>
        public SyncResponse(String response) : base(response) {

        }

        /// <summary>
        /// Fills every property from RootElement in a fixed order. The points, start-present,
        /// current-personal-info and sections elements, and the coupons element with its hidden and
        /// shown children, are read without a Contains check, so a reply has to carry them. The
        /// other blocks are guarded. Number conversions outside the helpers' own try blocks are not
        /// caught here, so a malformed required value throws out of Parse.
        /// </summary>
        public override void Parse()
        {
            // общая информация
            CurrentServerTimestamp = Convert.ToInt64(RootElement.GetAttributeValue("current-server-timestamp"));
            // ProtocolVersion is a member of the base class; here it is filled from the root's
            // protocol-version attribute.
            ProtocolVersion = RootElement.GetAttributeValue("protocol-version");

            PointsAmount = Convert.ToInt32(RootElement.GetElement("points").GetAttributeValue("amount"));

            // Each NeedToUpdate flag is true exactly when the named child exists. The child's
            // contents are never read.
            NeedToUpdateTexts = RootElement.Contains("update-texts-i18n");
            NeedToUpdatePartnerInfo = RootElement.Contains("update-partner-info");
            NeedToUpdateMenu = RootElement.Contains("update-menu");
            NeedToUpdateGiftCertificates = RootElement.Contains("update-gift-certificates");
            NeedToUpdateGeozones = RootElement.Contains("update-geofences");
            NeedToUpdateProcesses = RootElement.Contains("update-digital-ordering-processes");

            // информация о первом входе
            XElement startPresentElement = RootElement.GetElement("start-present");
            // start-present-id is always converted. can-use-now is optional, and when it is absent
            // CanUseStartPresentNow stays false and no reason is stored.
            StartPresentId = Convert.ToInt32(startPresentElement.GetAttributeValue("start-present-id"));
            if (startPresentElement.Attribute("can-use-now") != null)
            {
                CanUseStartPresentNow = Convert.ToBoolean(startPresentElement.GetAttributeValue("can-use-now"));
                if (!CanUseStartPresentNow)
                {
                    // The reason is the element's own text value. It is read only when can-use-now
                    // parses to false, so an allowed present leaves CantUseStartPresentReason
                    // null.
                    CantUseStartPresentReason = startPresentElement.Value;
                }
            }
            // Preset to -1 so that a missing element and a missing id attribute both end with the
            // same value.
            LastOutletId = -1;
            if (RootElement.Contains("last-sales-outlet")) {
                var xAttribute = RootElement.GetElement("last-sales-outlet").Attribute("id");
                if (xAttribute != null) {
                    LastOutletId =
                        Convert.ToInt32(xAttribute.Value);
                }
            }

            // BirthdayPresentId stays 0 unless GetElement yields an element.
            XElement birthdayPresentElement = RootElement.GetElement("birthday-present");
            if (birthdayPresentElement != null)
            {
                BirthdayPresentId = Convert.ToInt32(birthdayPresentElement.GetAttributeValue ("birthday-present-id"));
            }

            if (RootElement.Contains("invite-friend-promo-code"))
            {
                // Once the element exists, both code and expiration-timestamp are converted. The
                // code is parsed as an int32, not kept as text.
                int code = Convert.ToInt32(RootElement.GetElement("invite-friend-promo-code").GetAttributeValue("code"));
                long expirationTimestamp = Convert.ToInt64(RootElement.GetElement("invite-friend-promo-code").GetAttributeValue("expiration-timestamp"));
                InviteFriendPromoCode = new InviteFriendPromoCode(code, expirationTimestamp);
            }

            // ставим/отменяем лайки
            if (RootElement.Contains("social-networks-likes")) {
                // ParseLikes changes the model immediately, while this reply is still being
                // parsed.
                ParseLikes();
            }

            // вайп
            if (RootElement.Contains("wipe"))
            {
                ParseWipeElement();
            }

            if (RootElement.Contains("features"))
            {
                Features = ParseFeatures();
            }

            // Balances is created here and ParseBalances creates it again, so the property is an
            // empty list rather than null when the reply has no balances element.
            Balances = new List<Balance>();
            if (RootElement.Contains("balances"))
            {
                ParseBalances();
            }

            if (RootElement.Contains("phone-confirmation"))
            {
                PhoneConfirmation = RootElement.GetElement("phone-confirmation").ParsePhoneConfirmation();
            }
           
            if (RootElement.Contains("subscription-to-push"))
            {
                // These four boolean flags take the child's value through GetAttributeValueTag and
                // stay false when the child is absent.
                SubscriptionToPush = Convert.ToBoolean(RootElement.GetAttributeValueTag("subscription-to-push"));
            }

            if (RootElement.Contains("show-leave-comment-in-app-store-messagebox"))
            {
                AskToLeaveMarketFeedback = Convert.ToBoolean(RootElement.GetAttributeValueTag("show-leave-comment-in-app-store-messagebox"));
            }

            if (RootElement.Contains("user-validated-present"))
            {
                UserValidatedPresent = Convert.ToBoolean(RootElement.GetAttributeValueTag("user-validated-present"));
            }

            if (RootElement.Contains("user-validated-bonuscard"))
            {
                UserValidatedBonusCard = Convert.ToBoolean(RootElement.GetAttributeValueTag("user-validated-bonuscard"));
            }

            if (RootElement.Contains("enter-promo-code"))
            {
                XElement enterPromoCodeElement = RootElement.GetElement("enter-promo-code");
                PromoCodeEnabled = Convert.ToBoolean(enterPromoCodeElement.GetAttributeValue("enabled"));
                // Both texts are CDATA children of enter-promo-code.
                TextToAskPromoCode = enterPromoCodeElement.GetCData("text-to-ask-promo-code");
                TextDoYouHavePromoCode = enterPromoCodeElement.GetCData("text-do-you-have-promo-code");
            }
            else
            {
                // Only PromoCodeEnabled is reset here. The two promo texts keep their previous
                // values, which are null on a fresh object.
                PromoCodeEnabled = false;
            }

            // actual personal info
            UserDataLastEditTimestamp = Convert.ToInt64(RootElement.GetElement("current-personal-info").GetAttributeValue("last-edit-timestamp"));
            // EnteredAnswers is never null because the helper returns an empty list on failure.
            // UpdateInfo is null when no usable update element exists, and PendingResponses
            // becomes null if any use entry fails.
            EnteredAnswers = ParsePersonalInfoElement();
            UpdateInfo = ParsePoliteUpdateElement();

            // использования карт
            PendingResponses = ParseUses();

            // лояль карты
            if (RootElement.Contains("bonuscard"))
            {
                // The as cast yields null when ParseLoyaltyCard caught an error and returned null.
                // Each card property stays null when its element is absent.
                BonusCard = ParseLoyaltyCard("bonuscard") as BonusCard;
            }

            if (RootElement.Contains("discountcard"))
            {
                DiscountCard = ParseLoyaltyCard("discountcard") as DiscountCard;
            }
            
            if (RootElement.Contains("pay-with-points-card"))
            {
                PayWithPointsCard = ParseLoyaltyCard("pay-with-points-card") as PayWithPointsCard;
            }

            // секции
            XElement sectionsElement = RootElement.GetElement("sections");
            // wp-fixed-section-id is required, while offers-section-id and presents-section-id are
            // optional.
            WindowsPhoneFixedSectionId = Convert.ToInt32(sectionsElement.GetAttributeValue("wp-fixed-section-id"));
            if (sectionsElement.Attribute("offers-section-id") != null)
            {
                // OffersSectionId has to be set here, before ParseSections below, because parent
                // sections without an explicit card count use it to choose 4 instead of 2.
                OffersSectionId = Convert.ToInt32(sectionsElement.GetAttributeValue("offers-section-id"));    
            }
            if (sectionsElement.Attribute("presents-section-id") != null)
            {
                PresentsSecionId = Convert.ToInt32(sectionsElement.GetAttributeValue("presents-section-id"));
            }

            // The add and update lists hold new Section objects. The remove list resolves existing
            // ones through Section.GetSectionById.
            SectionsToAdd = ParseSections(sectionsElement.GetElementsList("add", "section"));
            SectionsToUpdate = ParseSections(sectionsElement.GetElementsList("update", "section"));
            SectionsToRemove = ParseSectionsRemove(sectionsElement.GetElementsList("remove", "section"));

            // Hidden cards
            XElement couponElementHidden = RootElement.GetElement("coupons").GetElement("hidden");

            // The hidden group: add and update entries are built from XML, and remove entries are
            // looked up in the model by card-id.
            HiddenAddCards = ParseCards(couponElementHidden.GetElementsList("add", "coupon"));
            HiddenUpdateCards = ParseCards(couponElementHidden.GetElementsList("update", "coupon"));
            HiddenRemoveCards = ParseCardsRemove(couponElementHidden.GetElementsList("remove", "coupon"));
            // Only from-hidden-to-shown is read under hidden, and only from-shown-to-hidden under
            // shown. Each names cards that leave that group.
            FromHiddenToShownCards = ParseCardsFromTo(couponElementHidden.GetElementsList("from-hidden-to-shown", "coupon"));
            
            XElement couponElementShown = RootElement.GetElement("coupons").GetElement("shown");
            ShownAddCards = ParseCards(couponElementShown.GetElementsList("add", "coupon"));
            ShownUpdateCards = ParseCards(couponElementShown.GetElementsList("update", "coupon"));
            ShownRemoveCards = ParseCardsRemove(couponElementShown.GetElementsList("remove", "coupon"));
            FromShownToHiddenCards = ParseCardsFromTo(couponElementShown.GetElementsList("from-shown-to-hidden", "coupon"));

            // адреса серверов
            LogServer = RootElement.Contains("log-server") ? RootElement.Element("log-server").GetAttributeValue("url") : "";
            // ImageServers is always a list, empty when no image-server entries exist.
            ImageServers = ParseImageServers();
            PPServer = RootElement.Contains("payment-processing-server") ? RootElement.Element("payment-processing-server").GetAttributeValue("url") : "";
            // The minimum is parsed only when both the element and its attribute exist. For
            // example "12.5" becomes 12.5m on any device culture because of InvariantCulture.
            if (RootElement.Contains("payment-processing-server") && RootElement.Element("payment-processing-server").Attribute("payment-gate-min-amount") != null) {
                PPServerGateMinAmount = Convert.ToDecimal(RootElement.Element("payment-processing-server").GetAttributeValue("payment-gate-min-amount"), CultureInfo.InvariantCulture);
            }
            else {
                PPServerGateMinAmount = 0;
            }
            // Empty string when no user-data-server element exists.
            UserDataServerAddress = RootElement.Contains("user-data-server") ? RootElement.Element("user-data-server").GetAttributeValue("url") : "";

            // Часовой пояс партнера
            TimeZoneOffset = RootElement.Contains("time-zone-info") ? RootElement.Element("time-zone-info").GetAttributeValue("offset") : "UTC+03:00";

            // лог левел
            LogLevel = ParseLogLevelElement();

            // сообщения
            Messages = ParseMessages();

        }

        /// <summary>
        /// Builds one ImageServer per image-server entry, in document order, without sorting by
        /// priority. A priority that does not convert to an int32 throws out of Parse, because
        /// nothing here catches it.
        /// </summary>
        private List<ImageServer> ParseImageServers() {
            return RootElement.GetElementsList("image-servers", "image-server")
                .Select(element =>
                    new ImageServer(
                        element.GetAttributeValue("url"),
                        Convert.ToInt32(element.GetAttributeValue("priority")))).ToList();
        }

        /// <summary>
        /// Builds the message list from the messages block. The type attribute picks a
        /// ServerMessage factory, and unsupported types are logged and skipped. Feedback forms are
        /// deduplicated by FeedbackType, so the first one wins. The result is an empty list when no
        /// messages element exists. Conversion errors are not caught, so they throw out of Parse.
        /// </summary>
        private List<ServerMessage> ParseMessages()
        {
            List<ServerMessage> serverMessages = new List<ServerMessage>();
            if (RootElement.Contains("messages")) {
                foreach (var element in RootElement.GetElementsList("messages", "message")) {
                    ServerMessage message;
                    var serverMessageType = element.GetAttributeValue("type");
                    // Stays 0 when the message has no expiration-timestamp attribute, and that 0
                    // is passed to every factory below.
                    long localExpirationTimestamp = 0;
                    if (element.Attribute("expiration-timestamp") != null) {
                        localExpirationTimestamp = Convert.ToInt64(element.GetAttributeValue("expiration-timestamp"));
                    }

                    switch (serverMessageType) {
                        case "text-plain":
                            var messageOnlyText = element.Value;
                            message = ServerMessage.CreateTextOnly(
                                messageOnlyText,
                                localExpirationTimestamp);
                            break;
                        case "text-with-points":
                            var textWpoints = element.Value;
                            var pointsAmount =
                                Convert.ToInt32(element.GetAttributeValue("points"));
                            var pointsString = element.GetAttributeValue("points-string");
                            message = ServerMessage.CreateTextWithPoints(
                                textWpoints,
                                pointsAmount,
                                pointsString,
                                localExpirationTimestamp);
                            break;
                        case "text-with-card":
                            var textWcard = element.Value;
                            var cardId =
                                Convert.ToInt32(element.GetAttributeValue("card-id"));
                            // CreateTextWithCard returns a task, and .Result blocks the parsing
                            // thread until it completes.
                            message = ServerMessage.CreateTextWithCard(
                                textWcard,
                                cardId,
                                localExpirationTimestamp).Result;
                            break;
                        case "text-with-url":
                            var textWlink = element.Value;
                            var url = element.GetAttributeValue("url");
                            // A missing button-text gives null, not an empty string, so the
                            // factory receives null.
                            String actionButtonText = (element.Attribute("button-text") != null)
                                ? element.GetAttributeValue("button-text")
                                : null;
                            message = ServerMessage.CreateOpenUrl(
                                textWlink,
                                url,
                                actionButtonText,
                                localExpirationTimestamp);
                            break;
                        case "text-with-phone-number":
                            var textWphone = element.Value;
                            var phone = element.GetAttributeValue("phone");
                            message = ServerMessage.CreateMakeCall(
                                textWphone,
                                phone,
                                localExpirationTimestamp);
                            break;
                        case "points-only":
                            var pointsOnlyAmount =
                                 Convert.ToInt32(element.GetAttributeValue("points"));
                            var pointsOnlyPointsString = element.GetAttributeValue("points-string");
                            message = ServerMessage.CreatePointsOnly(
                                pointsOnlyAmount,
                                pointsOnlyPointsString,
                                localExpirationTimestamp);
                            // Points-only messages are also marked with the BadgePoints visual
                            // type after the factory call.
                            message.VisualType = MessageVisualType.BadgePoints;
                            break;
                        case "feedback-form":
                            var optionalText = element.Value;
                            // client-coupon-id and order-id default to 0 when GetAttributeValue
                            // yields null.
                            var clientCouponId = (element.GetAttributeValue("client-coupon-id") != null) 
                                ? Convert.ToInt32(element.GetAttributeValue("client-coupon-id")) 
                                : 0;
                            var orderId = (element.GetAttributeValue("order-id") != null)
                                ? Convert.ToInt32(element.GetAttributeValue("order-id"))
                                : 0;
                            // Blank element text selects FeedbackType.Default and the partner's
                            // TextLeaveFeedbackAfterBonusCardValidation from the model. Non-blank
                            // text is used as the message, and the feedback-type attribute decides
                            // the type. Both branches pass the model's LastOutletId, not the
                            // LastOutletId property parsed above.
                            if (string.IsNullOrWhiteSpace(optionalText)) {
                                message = ServerMessage.CreateFeedbackForm(FeedbackType.Default,
                                    Engine.Instance.Model.PartnerInfo.TextLeaveFeedbackAfterBonusCardValidation,
                                    localExpirationTimestamp, clientCouponId, orderId, Engine.Instance.Model.LastOutletId);
                            }
                            else {
                                FeedbackType feedbackType = ParseFeedbackType(element.GetAttributeValue("feedback-type"));
                                message = ServerMessage.CreateFeedbackForm(feedbackType, optionalText,
                                    localExpirationTimestamp, clientCouponId, orderId, Engine.Instance.Model.LastOutletId);
                            }
                            // A form whose FeedbackType matches any message already collected is
                            // dropped by continue before it reaches Add. For example, two blank
                            // feedback-form entries both resolve to Default, so only the first is
                            // kept.
                            if (serverMessages.Any(serverMessage => serverMessage.FeedbackType == message.FeedbackType)) {
                                continue;
                            }
                            break;
                        default:
                            LpLogger.LOG_W("Unsupported message type: " + serverMessageType);
                            // continue skips the Add below, so an unsupported type contributes
                            // nothing to the list.
                            continue;
                    }
                    // Guards against a factory returning null; such a message is silently left
                    // out.
                    if (message != null) {
                        serverMessages.Add(message);
                    }
                }
            }

            return serverMessages;
        }

        private List<string> ParseFeatures()
        {
            // Collects the name attribute of each feature entry, in document order.
            return RootElement.GetElementsList("features", "feature").Select(featureElement => featureElement.GetAttributeValue("name")).ToList();
        }

        /// <summary>
        /// Rebuilds Balances from the balance entries. id, type and value are read through
        /// Attribute(...).Value, so a missing attribute makes that access throw, and the exception
        /// is not caught. id and value are converted to int32, while type stays a string.
        /// </summary>
        private void ParseBalances()
        {
            Balances = new List<Balance>();
            List<XElement> elementsList = RootElement.GetElementsList("balances", "balance");
            foreach (var element in elementsList)
            {
                var balanceId = element.Attribute("id").Value;
                var balanceType = element.Attribute("type").Value;
                var balanceValue = element.Attribute("value").Value;
                Balances.Add(new Balance(Convert.ToInt32(balanceId), Convert.ToInt32(balanceValue), balanceType));
            }
        }

        /// <summary>
        /// Each like entry removes the matching stored like from the model for its network. vk and
        /// fb remove the single like found by card id; instagram removes every like with that
        /// CardId; tripadvisor clears UserLikeTripadvisor whatever card id is given. Other network
        /// names are ignored. Any exception is logged and ends the loop, but removals already made
        /// stay in the model.
        /// </summary>
        private void ParseLikes() {

            try {
                foreach (var element in RootElement.GetElementsList("social-networks-likes", "like"))
                {
                    var network = element.GetAttributeValue("network");
                    var cardId = Convert.ToInt32(element.GetAttributeValue("card-id"));

                    if (network == "vk") {
                        // The result of FindLikeByCardId is passed straight to Likes.Remove.
                        var like = Engine.Instance.Model.VkontakteAccount.FindLikeByCardId(cardId);
                        Engine.Instance.Model.VkontakteAccount.Likes.Remove(like);
                    }
                    if (network == "fb") {
                        var like = Engine.Instance.Model.FacebookAccount.FindLikeByCardId(cardId);
                        Engine.Instance.Model.FacebookAccount.Likes.Remove(like);
                    }
                    if(network == "instagram") {
                        // RemoveAll drops every matching like, not just the first.
                        Engine.Instance.Model.InstagramLikes.RemoveAll(like1 => like1.CardId == cardId);
                    }
                    if (network == "tripadvisor")
                    {
                        Engine.Instance.Model.UserLikeTripadvisor = null;
                    }
                }
            }
            catch (Exception e) {
                LpLogger.LOG_E("Cant parse likes element", e);
            }
        }

        private void ParseWipeElement() {

            // Descendants finds wipe elements at any depth, and their types are ORed together. For
            // example, wipe-model plus wipe-logs gives Model | Logs, and a repeated type changes
            // nothing.
            foreach (var type in RootElement.Descendants("wipe").Select(wipeElement => wipeElement.GetAttributeValue("type"))) {
                switch (type) {
                    case "wipe-model":
                        Wipe |= Wipe.Model;
                        break;
                    case "wipe-cards-images":
                        Wipe |= Wipe.CardsImages;
                        break;
                    case "wipe-sections-images":
                        Wipe |= Wipe.SectionsImages;
                        break;
                    case "wipe-logs":
                        Wipe |= Wipe.Logs;
                        break;
                    case "wipe-all":
                        // Wipe.All is combined with |= like any other flag, not assigned.
                        Wipe |= Wipe.All;
                        break;
                    case "wipe-keychain":
                        Wipe |= Wipe.Keychain;
                        break;
                    default:
                        // An unknown type is logged, and the remaining wipe elements are still
                        // applied.
                        LpLogger.LOG_W("Unknown wipe type: " + type);
                        break;
                }
            }
        }

        private LogLevel ParseLogLevelElement()
        {
            // Only the first logs descendant matters, because every switch branch returns. An
            // unknown level and a reply with no logs element both give Info.
            foreach (var level in RootElement.Descendants("logs").Select(element => element.GetAttributeValue("level")))
            {
                switch (level)
                {
                    case "debug":
                        return LogLevel.Debug;
                    case "info":
                        return LogLevel.Info;
                    case "warn":
                        return LogLevel.Warn;
                    case "error":
                        return LogLevel.Error;
                    default:
                        return LogLevel.Info;
                }
            }
            return LogLevel.Info;
        }

        /// <summary>
        /// Reads each entered-answer under current-personal-info. Entries without an answer child
        /// are skipped. Any exception discards the answers parsed so far and returns an empty list,
        /// never null.
        /// </summary>
        private List<EnteredAnswer> ParsePersonalInfoElement()
        {
            try
            {
                List<EnteredAnswer> list = new List<EnteredAnswer>();
                var elementsList = RootElement.GetElementsList("current-personal-info", "entered-answer");
                foreach (var answerElement in elementsList)
                {
                    if (answerElement.Contains("answer"))
                    {
                        int id = Convert.ToInt32(answerElement.GetAttributeValue("question-id"));
                        string value = answerElement.GetCData("answer");
                        // The type attribute goes through ParseQuestionType, and
                        // EnteredAnswer.ValueOf combines it with the CDATA answer and the question
                        // id.
                        QuestionType type = ParseQuestionType(answerElement.GetAttributeValue("type"));
                        list.Add(EnteredAnswer.ValueOf(value, type, id));
                    }
                }
                return list;
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("Cant parse personal info element", e);
                return new List<EnteredAnswer>();
            }
        }

        private UpdateInfo ParsePoliteUpdateElement()
        {
            // Returns null when there is no update element, or when it has no type attribute.
            if (!RootElement.Contains("update")) {
                return null;
            }
            if (RootElement.GetElement("update").Attribute("type") == null) {
                return null;
            }
            var updateElement = RootElement.GetElement("update");
            // The value of type is never inspected: any present type yields UpdateType.Polite.
            // build is converted to int32 without a catch, so a bad build throws out of Parse.
            return new UpdateInfo(UpdateType.Polite, updateElement.GetAttributeValue("version"),
                Convert.ToInt32(
                    updateElement.GetAttributeValue("build")), updateElement.GetAttributeValue("url"));
        }

        /// <summary>
        /// The argument serves both as the child element's name and as the switch key. Common
        /// attributes are read first, then the type-specific fields, then the validation entries.
        /// Any exception is logged and turns the whole card into null.
        /// </summary>
        private LoyaltyCard ParseLoyaltyCard(string value)
        {
            try {
                XElement cardElement = RootElement.GetElement(value);

                // int.Parse and long.Parse throw on a null string, whereas Convert.ToInt32 maps
                // null to 0. Here a missing card-id, version or section-id therefore ends in the
                // catch and a null card.
                int id = int.Parse(cardElement.GetAttributeValue("card-id"));
                long version = long.Parse(cardElement.GetAttributeValue("version"));
                int sectionId = int.Parse(cardElement.GetAttributeValue("section-id"));
                int priority = Convert.ToInt32 (cardElement.GetAttributeValueTag ("priority"));
                string previewText = cardElement.GetCData("previewtext");
                string imageUrl = cardElement.GetAttributeValue("image-url-part");

                LoyaltyCard card = null;

                switch (value) {
                    case "bonuscard":
                        string textToShowOnValidationForMakeSale = cardElement.GetCData("text-to-show-on-validation-screen");
                        // Bonus and pay-with-points cards both need a purchase child with min and
                        // max attributes.
                        int minAmount = Convert.ToInt32(cardElement.GetElement("purchase").GetAttributeValue("min"));
                        int maxAmount = Convert.ToInt32(cardElement.GetElement("purchase").GetAttributeValue("max"));
                        int multiplier = Convert.ToInt32(cardElement.GetAttributeValueTag("multiplier"));
                        card = new BonusCard(id, version, previewText, textToShowOnValidationForMakeSale, minAmount,
                            maxAmount, multiplier, sectionId, priority, imageUrl);
                        break;
                    case "discountcard":
                        string textToShowOnValidationDiscountCard =cardElement.GetCData("text-to-show-on-validation-screen");
                        int percent = Convert.ToInt32(cardElement.GetElement("discount").GetAttributeValue("percent"));
                        card = new DiscountCard(id, version, previewText, textToShowOnValidationDiscountCard, percent,
                            sectionId, priority, imageUrl);
                        break;
                    case "pay-with-points-card":
                        int minSum = Convert.ToInt32 (cardElement.GetElement ("purchase").GetAttributeValue ("min"));
                        int maxSum = Convert.ToInt32 (cardElement.GetElement ("purchase").GetAttributeValue ("max"));
                        int multiplier1 = Convert.ToInt32 (cardElement.GetAttributeValueTag ("multiplier"));
                        string shortTitle = cardElement.GetCData ("short-title");
                        string description = cardElement.GetCData ("description");
                        string sumEnterText = cardElement.GetCData ("sum-enter-text");
                        string qrCodeScreenText = cardElement.GetCData ("qr-code-screen-text");
                        // The conversion rate is parsed with the invariant culture, so "0.25"
                        // gives 0.25f whatever the device locale.
                        float convertionRate = float.Parse (cardElement.GetCData ("points-to-amount-conversion-rate"), CultureInfo.InvariantCulture);
                        // null is passed in the slot where the other two card types receive their
                        // validation-screen text.
                        card = new PayWithPointsCard (id, version, previewText, null,
                            sectionId, priority, minSum, maxSum, multiplier1, shortTitle, description, sumEnterText,
                            qrCodeScreenText, convertionRate, imageUrl);
                        break;
                }
                // validation info
                foreach (var validationInfoElement in cardElement.GetElementsList("validation-codes", "validation")) {
                    ValidationInformation validationInformation = new ValidationInformation (
                        Convert.ToInt32 (validationInfoElement.GetAttributeValue ("client-coupon-id")),
                        Convert.ToInt64 (validationInfoElement.GetAttributeValue ("generation-timestamp")),
                        Convert.ToInt32 (validationInfoElement.GetAttributeValue ("server-id")));
                    if (card != null) {
                        card.AddValidationInfo (validationInformation);
                    }
                }
                return card;
            }
            catch (Exception e) {
                LpLogger.LOG_E("Error during parse response for: " + value, e);
                return null;
            }
        }

        /// <summary>
        /// Maps each use entry to a PendingResponse. Any failure, including an unknown type, is
        /// logged and returns null for the whole list, not the entries parsed before it.
        /// </summary>
        private List<PendingResponse> ParseUses()
        {
            try
            {
                List<PendingResponse> usePendingResponses = new List<PendingResponse>();
                var elementsList = RootElement.GetElementsList("uses", "use");
                foreach (var useElement in elementsList)
                {
                    PendingType type;
                    string value = useElement.GetAttributeValue("type");
                    switch (value)
                    {
                        case "present":
                            type = PendingType.Present;
                            break;
                        case "bonuscard":
                            type = PendingType.BonusCard;
                            break;
                        case "discountcard":
                            type = PendingType.DiscountCard;
                            break;
                        case "pay-with-points-card":
                            type = PendingType.PayWithPointsCard;
                            break;
                        default:
                            // This exception is caught below, so one unknown type empties
                            // PendingResponses to null.
                            throw new Exception("Unknown pending type");
                    }
                    int cardId = Convert.ToInt32(useElement.GetAttributeValue("card-id"));
                    // accepted goes through Convert.ToBoolean, which accepts "true" or "false" in
                    // any letter case and throws on other text.
                    bool useResult = Convert.ToBoolean(useElement.GetAttributeValue("accepted"));
                    long clientTimestamp = Convert.ToInt64(useElement.GetAttributeValue("client-timestamp"));

                    string errorCause = null;
                    // errorCause stays null when no error-cause child exists.
                    if (useElement.Contains ("error-cause")) {
                        errorCause = useElement.GetCData ("error-cause");
                    }
                    usePendingResponses.Add(new PendingResponse(type, cardId, useResult, clientTimestamp, errorCause));
                }
                return usePendingResponses;
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("Cant parse pendings element", e);
                return null;
            }
        }

        /// <summary>
        /// Builds sections from the given elements. The id is converted before the try, so a bad id
        /// throws out of the method. Any other failure is logged with the id, and only that section
        /// is skipped.
        /// </summary>
        private List<Section> ParseSections(IEnumerable<XElement> sectionElements)
        {
            List<Section> sections = new List<Section>();
            foreach (var sectionElement in sectionElements)
            {
                int id = Convert.ToInt32(sectionElement.GetAttributeValue("id"));
                try
                {
                    long version = Convert.ToInt64(sectionElement.GetAttributeValue("version"));
                    int priority = Convert.ToInt32(sectionElement.GetAttributeValue("priority"));
                    String description = sectionElement.Contains("description")
                        ? sectionElement.GetCData("description")
                        : "";
                    // Every type other than "parent", including a missing one, produces a child
                    // section.
                    var sectionType = sectionElement.GetAttributeValue("type") == "parent" ? Section.SectionType.Parent : Section.SectionType.Child;
                    // The section title is the element's text value.
                    var title = sectionElement.Value;
                    if (sectionType == Section.SectionType.Child) {
                        int parentSectionId =
                            Convert.ToInt32(
                                sectionElement.GetAttributeValue("parent-section-id"));
                        // image-url-part is read only when need-to-load-image parses to true.
                        // Otherwise the image part stays an empty string.
                        var needToLoadImage = false;
                        if (sectionElement.Attribute("need-to-load-image") != null) {
                            needToLoadImage = Convert.ToBoolean(sectionElement.GetAttributeValue("need-to-load-image"));
                        }
                        var imageUrlPart = "";
                        if (needToLoadImage) {
                            imageUrlPart = sectionElement.GetAttributeValue("image-url-part");
                        }
                        ChildSection cSection = new ChildSection(id, priority, title, parentSectionId, version,
                            description, needToLoadImage, imageUrlPart);
                        // The section is added before its optional colors and width are set. The
                        // list holds the same object, so those later assignments still apply.
                        sections.Add(cSection);
                        if (sectionElement.Attribute("background-color") != null) {
                            cSection.BackgroundColor =
                                Response.StringToByteArray(sectionElement.GetAttributeValue("background-color"));
                        }
                        if (sectionElement.Attribute("text-color") != null) {
                            cSection.TextColor =
                                Response.StringToByteArray(sectionElement.GetAttributeValue("text-color"));
                        }

                        if (sectionElement.Attribute("wide") != null) {
                            cSection.IsWide = Convert.ToBoolean(sectionElement.GetAttributeValue("wide"));
                        }
                    }
                    else // parent
                    {
                        // The initial 2 is overwritten on both branches. An explicit
                        // main-screen-cards-max-count wins. Otherwise, with OffersSectionId = 5,
                        // section 5 gets 4 and section 6 gets 2.
                        var mainMenuScreenCardsCount = 2;
                        if (sectionElement.Attribute("main-screen-cards-max-count") != null) {
                            mainMenuScreenCardsCount = Convert.ToInt32(sectionElement.GetAttributeValue("main-screen-cards-max-count"));
                        }
                        else {
                            mainMenuScreenCardsCount = id == OffersSectionId ? 4 : 2;
                        }

                        sections.Add(new ParentSection(id, priority, title, version, 
                            description, mainMenuScreenCardsCount));
                    }
                }
                catch (Exception e)
                {
                    LpLogger.LOG_E("Cant parse section: " + id, e);
                }
            }
            return sections;
        }

        /// <summary>
        /// Removed sections are resolved by id through Section.GetSectionById. Ids the model does
        /// not know are left out.
        /// </summary>
        private List<Section> ParseSectionsRemove(IEnumerable<XElement> sectionElements)
        {
            // Document order is kept. Ids go through Convert.ToInt32, so a non-numeric id throws
            // out of the method.
            return
                sectionElements.Select(element => Convert.ToInt32(element.GetAttributeValue("id")))
                    .Select(Section.GetSectionById)
                    .Where(section => section != null)
                    .ToList();
        }

        /// <summary>
        /// Builds cards from coupon elements, keeping document order. The type attribute picks a
        /// branch, and each branch adds at most one card. Failures are logged with the card id, and
        /// only that card is skipped. Unknown types are logged and add nothing.
        /// </summary>
        private List<Card> ParseCards(IEnumerable<XElement> cardElements)
        {
            List<Card> cards = new List<Card>();
            foreach (var cardElement in cardElements)
            {
                // The id is read before the try so the catch can log it. A non-numeric id
                // therefore throws out of the method.
                int id = Convert.ToInt32(cardElement.GetAttributeValue("card-id"));
                try
                {
                    // long.Parse throws on a null version, which sends the card to the catch.
                    long version = long.Parse(cardElement.GetAttributeValue("version"));
                    int sectionId = Convert.ToInt32(cardElement.GetAttributeValue("section-id"));
                    string imageUrl = cardElement.GetAttributeValue("image-url-part");
                    int priority = Convert.ToInt32(cardElement.GetAttributeValueTag("priority"));
                    string previewText = cardElement.GetCData("previewtext");
                    // Both optional texts default to an empty string, not null.
                    string shortDescription = cardElement.Contains("short-description") ? cardElement.GetCData("short-description") : "";
                    string offerDetails = cardElement.Contains("offer-details") ? cardElement.GetCData("offer-details") : "";
                    // The expiration timestamp is read from the expiration-timestamp attribute.
                    // The value is 0 when the attribute is absent.
                    long expirationDateTimestamp = cardElement.Attribute("expiration-timestamp") == null ? 0 : Convert.ToInt64(cardElement.GetAttributeValue("expiration-timestamp"));
                    string cardType = cardElement.GetAttributeValue("type");
                    switch (cardType)
                    {
                        case "present":
                        
                            // validation info for present
                            ValidationInformation validationInfo = new ValidationInformation(0, 0, 0);
                            // client-coupon-id triggers reading all three validation values. Any
                            // conversion failure inside the inner try leaves the all-zero
                            // ValidationInformation created above.
                            if (cardElement.Attribute("client-coupon-id") != null) {
                                try {
                                    int validationId =
                                        Convert.ToInt32(cardElement.GetAttributeValue("client-coupon-id"));
                                    long timestamp =
                                        Convert.ToInt64(cardElement.GetAttributeValue("generation-timestamp"));
                                    int serverId = Convert.ToInt32(cardElement.GetAttributeValue("server-id"));
                                    validationInfo = new ValidationInformation(validationId, timestamp, serverId);
                                }
                                catch {
                                }
                            }

                            // coupon-price is required for presents. visible defaults to true when
                            // that attribute is absent.
                            XElement priceElement = cardElement.GetElement("coupon-price");
                            int priceValue = Convert.ToInt32(priceElement.GetAttributeValue("value"));
                            bool priceVisible;
                            if (priceElement.Attribute("visible") != null) {
                                priceVisible = Convert.ToBoolean(priceElement.GetAttributeValue("visible"));
                            }
                            else {
                                priceVisible = true;
                            }

                            // showTimer depends only on the child's presence; its value is not
                            // read.
                            var showTimer = cardElement.Contains("show-timer-on-validation-screen");

                            String presentPriceCustomText = cardElement.Contains("custom-text-price")
                                ? cardElement.GetCData("custom-text-price")
                                : "";
                            // The voucher string comes from digital-validation-code through
                            // GetAttributeValueTag, and the QR string from that element's
                            // qrcode-string attribute. Both are empty strings when the element is
                            // absent.
                            String presentCustomVoucherString = cardElement.Contains("digital-validation-code")
                                ? cardElement.GetAttributeValueTag("digital-validation-code")
                                : "";
                            String presentQrString = cardElement.Contains("digital-validation-code")
                                ? cardElement.GetElement("digital-validation-code").GetAttributeValue("qrcode-string")
                                : "";
                            // balanceId is -1 when the card names no balance.
                            var balanceId = cardElement.Attribute("balance-id") == null
                                ? -1
                                : Convert.ToInt32(cardElement.GetAttributeValue("balance-id"));

                            bool presentMoveToHiddenAfterUse;
                            // A present moves to hidden after use unless move-to-hidden-after-use
                            // explicitly says otherwise.
                            if (cardElement.Contains("move-to-hidden-after-use")) {
                                presentMoveToHiddenAfterUse = Convert.ToBoolean(cardElement.GetAttributeValueTag("move-to-hidden-after-use"));
                            }
                            else {
                                presentMoveToHiddenAfterUse = true;
                            }
                            Present present = new Present(id, version, previewText, shortDescription, offerDetails,
                                priority, validationInfo, priceValue, sectionId, expirationDateTimestamp,
                                presentMoveToHiddenAfterUse,
                                presentPriceCustomText, presentCustomVoucherString, presentQrString, imageUrl,
                                showTimer, balanceId, priceVisible);
                            // The present is added before ActualPeriod and its use conditions are
                            // set. The same object is in the list, so those later assignments
                            // still reach it.
                            cards.Add(present);
                            if (cardElement.Contains("actual-period")) {
                                XElement actualPeriodElement = cardElement.GetElement("actual-period");
                                // Only the interval type sets ActualPeriod, using the
                                // begin-timestamp and end-timestamp of the interval child.
                                if (actualPeriodElement.GetAttributeValue("type") == "interval") {
                                    var beginTimestamp =
                                        Convert.ToInt64(
                                            actualPeriodElement.GetElement("interval")
                                                .GetAttributeValue("begin-timestamp"));
                                    var endTimestamp =
                                        Convert.ToInt64(
                                            actualPeriodElement.GetElement("interval")
                                                .GetAttributeValue("end-timestamp"));
                                    present.ActualPeriod = new PeriodInterval (beginTimestamp, endTimestamp);
                                }
                                else {
                                    foreach (var dayOfWeekElement in actualPeriodElement.GetElementsList("days-of-week", "day-of-week"))
                                    {
                                    }
                                }

                            }
                            if (cardElement.Contains("use-conditions")) {
                                XElement useConditionsElement = cardElement.GetElement("use-conditions");
                                // unable-custom-reason takes precedence. enable-interval is read
                                // only when no custom reason exists, and only its begin-timestamp
                                // is used.
                                if (useConditionsElement.Contains("unable-custom-reason")) {
                                    present.PresentUseConditionUnableCustomReason =
                                        useConditionsElement.GetCData("unable-custom-reason");
                                }
                                else if (useConditionsElement.Contains("enable-interval")) {
                                    present.PresentUseConditionEnableIntervalBeginTimestamp = Convert.ToInt64
                                        (useConditionsElement.GetElement("enable-interval")
                                            .GetAttributeValue("begin-timestamp"));
                                }
                            }
                            if (cardElement.Contains("digital-ordering-linked-items"))
                            {
                                // The list is created only when the element exists. Otherwise
                                // DigitalOrderingLinkedItems is left as the Present constructor
                                // set it.
                                present.DigitalOrderingLinkedItems = new List<int>();
                                foreach (var itemId in cardElement.GetElementsList("digital-ordering-linked-items", "item"))
                                {
                                    present.DigitalOrderingLinkedItems.Add(Convert.ToInt32(itemId.GetAttributeValue("id")));
                                }
                            }

                            break;
                        case "offer":
                            // Both offer buttons are optional and stay null when their elements
                            // are absent.
                            OfferButtonOpenUrl openUrlButton = null;
                            OfferButtonCall callButton = null;
                            if (cardElement.Contains("open-url-button-offer")) {
                                XElement openUrlElement = cardElement.GetElement("open-url-button-offer");
                                var openUrlTitle = openUrlElement.GetCData("text");
                                var openUrlUrl = openUrlElement.GetCData("url");
                                // The attribute is spelled open-in-full-brower here and must be
                                // present whenever the button element exists.
                                var open_in_full_brower =
                                    Convert.ToBoolean(openUrlElement.GetAttributeValue("open-in-full-brower"));
                                string token_type;
                                // token-type is read from the card element, not the button
                                // element, and is an empty string when absent.
                                if (cardElement.Attribute("token-type") == null) {
                                    token_type = "";
                                }
                                else {
                                    token_type = cardElement.GetAttributeValue("token-type");
                                }
                                openUrlButton = new OfferButtonOpenUrl(openUrlTitle, openUrlUrl, open_in_full_brower, token_type);
                            }
                            if (cardElement.Contains("call-button-offer")) {
                                XElement callButtonElement = cardElement.GetElement("call-button-offer");
                                string callTitle = callButtonElement.GetCData("text");
                                string phone = callButtonElement.GetCData("phone");
                                callButton = new OfferButtonCall(callTitle, phone);
                            }

                            var offer = new Offer(id, version, previewText, shortDescription, offerDetails,
                                priority,
                                sectionId, expirationDateTimestamp, imageUrl, openUrlButton, callButton);
                            // Same interval handling as for presents, but here the offer is added
                            // to the list only after ActualPeriod is set.
                            if (cardElement.Contains("actual-period")) {
                                XElement actualPeriodElement = cardElement.GetElement("actual-period");
                                if (actualPeriodElement.GetAttributeValue("type") == "interval") {
                                    var beginTimestamp =
                                        Convert.ToInt64(
                                            actualPeriodElement.GetElement("interval")
                                                .GetAttributeValue("begin-timestamp"));
                                    var endTimestamp =
                                        Convert.ToInt64(
                                            actualPeriodElement.GetElement("interval")
                                                .GetAttributeValue("end-timestamp"));
                                    offer.ActualPeriod = new PeriodInterval(beginTimestamp, endTimestamp);
                                }
                                else {
                                    foreach (var dayOfWeekElement in actualPeriodElement.GetElementsList("days-of-week", "day-of-week")) {

                                    }
                                }

                            }
                            cards.Add(offer);
                            break;
                        case "invite-friend":
                            string invite_friend_card_header = cardElement.GetCData("header");
                            string invite_friend_card_walltext = cardElement.GetCData("walltext");
                            string invite_friend_card_lplink = cardElement.GetCData("lplink");
                            string invite_friend_card_qrcode = cardElement.GetCData("qrcode-link");
                            string invite_friend_card_sms_text = cardElement.GetCData("sms-text");
                            List<InviteFriendCard.WallText> invite_friend_card_walltexts = new List<InviteFriendCard.WallText>();
                            List<InviteFriendCard.InviteFriendBonus> invite_friend_card_bonuses = new List<InviteFriendCard.InviteFriendBonus>();
                            // bonuses is optional. A bonus without you-will-get-points gets -1.
                            if (cardElement.Contains("bonuses")) {
                                foreach (var invite_friend_card_bonusElement in cardElement.GetElementsList("bonuses", "bonus")) {
                                    int invite_friend_card_priority = Convert.ToInt32(invite_friend_card_bonusElement.GetAttributeValue("priority"));
                                    string invite_friend_card_text = invite_friend_card_bonusElement.Value;
                                    int invite_friend_card_points_for_me =
                                        invite_friend_card_bonusElement.Attribute("you-will-get-points") == null
                                            ? -1
                                            : Convert.ToInt32(
                                                invite_friend_card_bonusElement.GetAttributeValue(
                                                    "you-will-get-points"));
                                    invite_friend_card_bonuses.Add(new InviteFriendCard.InviteFriendBonus(invite_friend_card_text, invite_friend_card_priority, invite_friend_card_points_for_me));
                                }
                            }

                            // networks-list is fetched without a Contains check and handed to
                            // ParseNetworkList.
                            List<SocialAccount.SocialNetworkType> invite_friend_card_social_networks = ParseNetworkList(cardElement.GetElement("networks-list"));

                            foreach (var invite_friend_card_walltextElement in cardElement.GetElementsList("walltexts", "walltext")) {
                                // <walltexts>
                                // <walltext link-tail="" long-text="false">#_WALLTEXT_#</walltext>
                                // <walltext link-tail="&amp;campaign=vk" long-text="true">#_LONG_WALLTEXT_#</walltext>
                                // <walltext link-tail="&amp;campaign=fb">#_WALLTEXT_#</walltext>
                                // <walltext>#_WALLTEXT_#</walltext>
                                // </walltexts>
                                string invite_friend_card_walltext1 = invite_friend_card_walltextElement.Value;
                                string invite_friend_card_link_tail =
                                    invite_friend_card_walltextElement.Attribute("link-tail") == null
                                        ? ""
                                        : invite_friend_card_walltextElement.GetAttributeValue("link-tail");
                                // long-text counts as false when the attribute is absent.
                                bool invite_friend_card_is_long_text =
                                    invite_friend_card_walltextElement.Attribute("long-text") != null &&
                                    Convert.ToBoolean(
                                        invite_friend_card_walltextElement.GetAttributeValue("long-text"));
                                invite_friend_card_walltexts.Add(new InviteFriendCard.WallText(invite_friend_card_walltext1, invite_friend_card_link_tail, invite_friend_card_is_long_text));
                            }
                            cards.Add(new InviteFriendCard(id, version, previewText, shortDescription, offerDetails, priority, sectionId,
                                invite_friend_card_walltext, invite_friend_card_lplink, invite_friend_card_social_networks,
                                invite_friend_card_header, invite_friend_card_bonuses, invite_friend_card_qrcode, invite_friend_card_sms_text,
                                imageUrl, invite_friend_card_walltexts));
                            break;
                        case "open-url":
                            // This card type requires open-in-full-browser, spelled differently
                            // from the offer button's attribute above.
                            bool inFullBrowser = Convert.ToBoolean(cardElement.GetAttributeValue("open-in-full-browser"));
                            string token_type1;
                            if (cardElement.Attribute("token-type") == null) {
                                token_type1 = "";
                            }
                            else {
                                token_type1 = cardElement.GetAttributeValue("token-type");
                            }
                            string navigatingUrl = "";
                            string htmlRegex = "";
                            // trigger is optional. navigating-url and html-regex stay empty
                            // strings when absent.
                            if (cardElement.Contains("trigger"))
                            {
                                XElement triggerElement = cardElement.GetElement("trigger");
                                if (triggerElement.Contains("navigating-url"))
                                {
                                    navigatingUrl = triggerElement.GetCData("navigating-url");
                                }
                                if (triggerElement.Contains("html-regex"))
                                {
                                    htmlRegex = triggerElement.GetCData("html-regex");
                                }
                            }

                            List<ButtonItem> buttonOpenUrlList = new List<ButtonItem>();
                            // Descendants picks up open-url-button elements at any depth under the
                            // card. The id child is optional and null when absent.
                            foreach (var element in cardElement.Descendants("open-url-button"))
                            {
                                int priority1 =
                                    Convert.ToInt32(element.GetAttributeValue("priority"));
                                string title1 = element.GetCData("text");
                                string url = element.GetCData("url");
                                string id1 = element.Contains("id") ? element.GetCData("id") : null;

                                if (!url.StartsWith("http://") && !url.StartsWith("https://") && !url.StartsWith("lpform://")) {
                                    url = url.Insert(0, "http://");
                                }
                                buttonOpenUrlList.Add(new ButtonItem(priority1, title1, url, id1));
                            }
                            cards.Add(new OpenUrlCard(id, version, previewText, priority, buttonOpenUrlList, inFullBrowser, sectionId, imageUrl, token_type1,
                                navigatingUrl, htmlRegex));
                            break;
                        case "make-call":
                            // The phone number goes into the ButtonItem slot the open-url card
                            // uses for a url, and the id is null.
                            List<ButtonItem> buttonCallsList = new List<ButtonItem>();
                            foreach (var element in cardElement.Descendants("call-button"))
                            {
                                int callPriority = Convert.ToInt32(element.GetAttributeValue("priority"));
                                string callButtonTitle = element.GetCData("text");
                                string phone = element.GetCData("phone");
                                buttonCallsList.Add(new ButtonItem(callPriority, callButtonTitle, phone, null));
                            }
                            cards.Add(new MakeCallCard(id, version, previewText, priority, buttonCallsList, sectionId, imageUrl));
                            break;
                        case "follow-group-facebook":
                            String follow_group_facebook_success_message = cardElement.GetCData("success-message");
                            String follow_group_facebook_link = cardElement.GetCData("link");
                            String follow_group_facebook_group_id = cardElement.GetCData("group-id");
                            cards.Add(new FollowGroupFacebookCard(id, version, previewText, priority,
                                follow_group_facebook_success_message, follow_group_facebook_link, follow_group_facebook_group_id, sectionId, imageUrl));
                            break;
                        case "follow-group-vkontakte":
                            String follow_group_vkontakte_success_message = cardElement.GetCData("success-message");
                            String follow_group_vkontakte_link = cardElement.GetCData("link");
                            cards.Add(new FollowGroupVkontakteCard(id, version, previewText, priority,
                                follow_group_vkontakte_success_message, follow_group_vkontakte_link, sectionId, imageUrl));
                            break;
                        case "follow-instagram":
                            String follow_instagram_success_message = cardElement.GetCData("success-message");
                            String follow_instagram_link = cardElement.GetCData("link");
                            String follow_instagram_group_id = cardElement.GetCData("group-id");
                            // When link or group-id is null or empty, continue moves to the next
                            // card element, so no Instagram card is added.
                            if (string.IsNullOrEmpty(follow_instagram_link)) {
                                LpLogger.LOG_W("Like Instagram has no 'link' from server. Coupon will be ignored.");
                                continue;
                            }
                            if (string.IsNullOrEmpty(follow_instagram_group_id)) {
                                LpLogger.LOG_W("Like Instagram has no 'group-id' from server. Coupon will be ignored.");
                                continue;
                            }
                            cards.Add(new FollowInstagramCard(id, version, previewText, priority,
                                follow_instagram_success_message, follow_instagram_link, follow_instagram_group_id, sectionId, imageUrl));
                            break;
                        case "tripadvisor-review":
                            String review_tripadvisor_success_message = cardElement.GetCData("success-message");
                            String review_tripadvisor_profile_link = cardElement.GetCData("link");
                            cards.Add(new AddReviewTripadvisorCard(id, version, previewText, priority,
                                review_tripadvisor_success_message, review_tripadvisor_profile_link, sectionId, imageUrl));
                            break;
                        case "pos-on-map":
                            List<Outlet> outlets = ParseOutlets(cardElement);
                            cards.Add(new PosOnMapCard(id, version, previewText, shortDescription, offerDetails, priority, sectionId, outlets, imageUrl));
                            break;
                        case "enter-promo-code":
                            string text = cardElement.GetCData("text-to-ask-promo-code");
                            cards.Add(new EnterPromoCodeCard(id, version, previewText, text, priority, sectionId, imageUrl));
                            break;
                        case "menu":
                            // digitalOrderingEnabled stays false unless the
                            // digital-ordering-module child exists.
                            var digitalOrderingEnabled = false;
                            if (cardElement.Contains("digital-ordering-module")) {
                                digitalOrderingEnabled = Convert.ToBoolean(cardElement.GetAttributeValueTag("digital-ordering-module"));
                            }
                            cards.Add(new ShowMenuCard(id, version, previewText, priority, sectionId, imageUrl, digitalOrderingEnabled));
                            break;
                        case "gift-certificate-card":
                            cards.Add(new ShowGiftCertificatesCard(id, version, previewText, priority, sectionId, imageUrl));
                            break;
                        case "bill-payment":
                            cards.Add(new BillPaymentCard(id, version, previewText,
                                sectionId, priority, imageUrl));
                            break;
                        case "pay-by-sms":
                            String paymentButtonText = cardElement.GetCData("payment-button-text");
                            String description = cardElement.GetCData("sms-payment-details");
                            // default-sum is converted to int32. The sms child is required and
                            // supplies both phone and text attributes.
                            int defaultSum = Convert.ToInt32 (cardElement.GetAttributeValueTag ("default-sum"));
                            string phone1 = cardElement.GetElement("sms").GetAttributeValue("phone");
                            string smsText = cardElement.GetElement("sms").GetAttributeValue("text");
                            cards.Add(new PayBySmsCard(id, version, previewText, shortDescription, offerDetails, priority, sectionId,
                                paymentButtonText, description, defaultSum, phone1, smsText, imageUrl));
                            break;
                        case "show-qr-code":
                            string qrCode = cardElement.GetCData("qr-code");
                            string qrCodeText = cardElement.GetCData("text");
                            cards.Add(new ShowQRCodeCard(id, version, previewText, sectionId, priority, qrCodeText, qrCode, imageUrl));
                            break;
                        case "feedback-form":
                            cards.Add(new ShowFeedbackFormCard(id, version, previewText, priority, sectionId, imageUrl));
                            break;
                        case "form":
                            String title = cardElement.GetCData ("header");
                            String submitButton = cardElement.GetCData ("submit-button");
                            String fromProcessingText = cardElement.GetCData ("form-processing-text");
                            // Questions are read by ParseQuestions from the questions child of
                            // this card.
                            List<Question> questions = ParseQuestions (cardElement, "questions");
                            cards.Add (new FormCard (id, version, previewText, priority,
                                sectionId, title, submitButton, fromProcessingText, questions, imageUrl));
                            break;
                        case "make-payment":
                            // The suggested price is parsed with the invariant culture, so
                            // "150.50" gives 150.50m on any locale.
                            decimal paymentPriceSuggest = Convert.ToDecimal (cardElement.GetAttributeValueTag ("payment-price-suggest"), CultureInfo.InvariantCulture);
                            string paymentPurposeText = cardElement.GetCData ("payment-purpose-text");
                            List<MakePaymentCard.PaymentPurpose> pPurposes = new List<MakePaymentCard.PaymentPurpose>();
                            foreach (var purposeElement in cardElement.GetElementsList("payment-purposes", "payment-purpose"))
                            {
                                string text1 = purposeElement.Value;
                                int purposeId = Convert.ToInt32(purposeElement.GetAttributeValue("id"));
                                pPurposes.Add(new MakePaymentCard.PaymentPurpose(purposeId, text1));
                            }
                            MakePaymentCard makePaymentCard = new MakePaymentCard(id, version, previewText, 
                                sectionId, priority, imageUrl, paymentPriceSuggest, pPurposes, paymentPurposeText);
                            // Commission is assigned only when the commission element exists,
                            // again with the invariant culture.
                            if (cardElement.Contains("commission")) {
                                XElement commissionElement = cardElement.GetElement("commission");
                                makePaymentCard.Commission = Convert.ToDecimal(commissionElement.GetAttributeValue("value"), CultureInfo.InvariantCulture);
                            }
                            cards.Add(makePaymentCard);
                            break;
                        default:
                            // An unknown coupon type is logged and adds nothing. Parsing continues
                            // with the next element.
                            LpLogger.LOG_W("Unsupported coupon: " + cardType);
                            break;
                    }



                }
                catch (Exception e)
                {
                    // Only this card is lost; cards already added stay in the list.
                    LpLogger.LOG_E("Cant parse card element: " + id, e);
                }
            }

            return cards;
        }

        /// <summary>
        /// Removals resolve ids through the current model. Ids the model has no card for are left
        /// out.
        /// </summary>
        private List<Card> ParseCardsRemove(IEnumerable<XElement> cardElements)
        {
            // Document order is kept. Each id is resolved with Engine.Instance.Model.GetCard, so
            // the result depends on the model's state at parse time.
            return
                cardElements.Select(element => Convert.ToInt32(element.GetAttributeValue("card-id")))
                    .Select(id => Engine.Instance.Model.GetCard(id))
                    .Where(card => card != null)
                    .ToList();
        }

        /// <summary>
        /// Resolves moved cards against the model and skips ids it has no card for. For entries
        /// typed present that carry client-coupon-id, the model's own card object gets a new
        /// ValidationInfo during parsing. Any exception in that block leaves the existing info
        /// unchanged. The card-id conversion is not guarded.
        /// </summary>
        private List<Card> ParseCardsFromTo(IEnumerable<XElement> cardElements)
        {
            List<Card> cards = new List<Card>();
            foreach (var cardElement in cardElements)
            {
                var cardId = Convert.ToInt32(cardElement.GetAttributeValue("card-id"));
                string type = cardElement.GetAttributeValue("type");
                Card card = Engine.Instance.Model.GetCard(cardId);
                if (card == null) {
                    continue;
                }
                // The type checked here is the XML attribute, not the runtime type of the card
                // found in the model.
                if (type == "present") {
                    // validation info
                    if (cardElement.Attribute("client-coupon-id") != null) {
                        try {
                            var validationId = Convert.ToInt32(cardElement.GetAttributeValue("client-coupon-id"));
                            var timestamp = Convert.ToInt64(cardElement.GetAttributeValue("generation-timestamp"));
                            var serverId = Convert.ToInt32(cardElement.GetAttributeValue("server-id"));
                            var validationInfo = new ValidationInformation(validationId, timestamp, serverId);
                            (card as Present).ValidationInfo = validationInfo;
                        }
                        catch {

                        }
                    }
                }
                cards.Add(card);
            }
            return cards;
        }

        /// <summary>
        /// Converts the child tags of networks-list into network types, in the fixed order vk,
        /// facebook, twitter, odk whatever their order in the XML. Each network appears at most
        /// once, and the result is an empty list when none are present.
        /// </summary>
        private List<SocialAccount.SocialNetworkType> ParseNetworkList(XElement element)
        {
            List<SocialAccount.SocialNetworkType> socialNetworks = new List<SocialAccount.SocialNetworkType>();
            if (element.Contains("vk")) {
                socialNetworks.Add(SocialAccount.SocialNetworkType.Vkontakte);
            }
            if (element.Contains("facebook")) {
                socialNetworks.Add(SocialAccount.SocialNetworkType.Facebook);
            }
            if (element.Contains("twitter")) {
                socialNetworks.Add(SocialAccount.SocialNetworkType.Twitter);
            }
            if (element.Contains("odk")) {
                socialNetworks.Add(SocialAccount.SocialNetworkType.Odnoklassniki);
            }
            return socialNetworks;
        }
    }
}
