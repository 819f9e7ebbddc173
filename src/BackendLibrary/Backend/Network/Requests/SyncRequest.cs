/*
 * Serializes one full sync from the engine's shared model. The client clock and the last server
 * timestamp are attributes on the request. They are followed by the content versions, every known
 * card and section with its version, the queued uses, the feedback records and a set of optional
 * single elements. The list elements are always written, even when empty, while several optional
 * elements appear only when their value is set. Generate does all the writing. WriteValueElement,
 * WriteLikes and ToKebabCase are its helpers and hold no state.
 */
using System.Collections.Generic;
using System.Linq;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.Network.Responses;

namespace BackendLibrary.Backend.Network.Requests
{
    /// <summary>
    /// The sync: what the client knows (for the reply's changes) and what happened on the device
    /// since the last sync. Generated under the model lock.
    /// &lt;request type="sync" protocol-version="9" client-id=".." current-client-timestamp="{device ms}"
    /// last-sync-server-timestamp="{ms}"&gt;
    /// &lt;versions texts="" partner-info="" gift-certificates="" geofences="" menu=""/&gt;
    /// &lt;known-cards&gt;&lt;card id="" version=""/&gt;*&lt;/known-cards&gt; (shown and hidden cards, loyalty cards included)
    /// &lt;known-sections&gt;&lt;section id="" version=""/&gt;*&lt;/known-sections&gt;
    /// &lt;uses&gt;&lt;use type="present|bonuscard|discountcard|pay-with-points-card" card-id="" client-timestamp=""
    /// client-coupon-id="" generation-timestamp="" server-id="" purchase-amount="" points-amount="" multicode-count=""
    /// remote="true|false"/&gt;*&lt;/uses&gt;
    /// &lt;feedbacks&gt;&lt;feedback type="default|kitchen|service|none" grade="" client-coupon-id="" order-id=""
    /// sales-outlet-id="" timestamp=""&gt;text&lt;/feedback&gt;*&lt;/feedbacks&gt;
    /// &lt;promo-code value=""/&gt;? &lt;subscription-to-push value="true|false" changed="true|false"/&gt;
    /// &lt;device-token value=""/&gt;? &lt;rate-app-answer value="agree|do-not-disturb|later"/&gt;?
    /// &lt;open-url-trigger card-id=""/&gt;?
    /// &lt;personal-info last-edit-timestamp=""&gt;&lt;entered-answer .../&gt;*&lt;/personal-info&gt;? (only when the answers must go with the sync)
    /// &lt;social-posts&gt;&lt;post network=""&gt;text&lt;/post&gt;*&lt;/social-posts&gt;
    /// &lt;likes&gt;&lt;like network="facebook|vkontakte|instagram|tripadvisor" card-id="" page-id=""/&gt;*&lt;/likes&gt;
    /// &lt;/request&gt;
    /// </summary>
    public class SyncRequest : Request
    {
        public SyncRequest() : base("sync")
        {
        }

        public override void Generate()
        {
            // Every section below reads this one model object, and its collections are enumerated
            // directly, so they must not change while Generate runs.
            var model = Engine.Instance.Model;
            StartRequest();
            // The device clock is converted to total milliseconds through LpDateTime, so it can be
            // compared with the client-timestamp values of the uses below.
            Writer.WriteAttributeString("current-client-timestamp", LpDateTime.DateTimeTotalMillis(LpDateTime.Now).ToString());
            Writer.WriteAttributeString("last-sync-server-timestamp", model.LastSyncTimestampServer.ToString());

            Writer.WriteStartElement("versions");
            Writer.WriteAttributeString("texts", model.TextsVersion.ToString());
            // A null partner info, like a null menu two lines down, is reported as version "0"
            // instead of being left out.
            Writer.WriteAttributeString("partner-info", model.PartnerInfo != null ? model.PartnerInfo.Version.ToString() : "0");
            Writer.WriteAttributeString("gift-certificates", model.GiftCertificateVersion.ToString());
            Writer.WriteAttributeString("geofences", model.GeofenceVersion.ToString());
            Writer.WriteAttributeString("menu", model.Menu != null ? model.Menu.Version.ToString() : "0");
            Writer.WriteEndElement();

            Writer.WriteStartElement("known-cards");
            // AllCards is copied into a new list so that the loyalty cards can be added without
            // changing the model's collection. Each loyalty card that is null is skipped. Example:
            // 5 cards plus a bonus card and a discount card give 7 card elements.
            var cards = new List<AbstractCard>(model.AllCards);
            if (model.BonusCard != null) cards.Add(model.BonusCard);
            if (model.DiscountCard != null) cards.Add(model.DiscountCard);
            if (model.PayWithPointsCard != null) cards.Add(model.PayWithPointsCard);
            foreach (var card in cards)
            {
                Writer.WriteStartElement("card");
                Writer.WriteAttributeString("id", card.Id.ToString());
                Writer.WriteAttributeString("version", card.Version.ToString());
                Writer.WriteEndElement();
            }
            Writer.WriteEndElement();

            Writer.WriteStartElement("known-sections");
            foreach (var section in model.Sections)
            {
                Writer.WriteStartElement("section");
                Writer.WriteAttributeString("id", section.Id.ToString());
                Writer.WriteAttributeString("version", section.Version.ToString());
                Writer.WriteEndElement();
            }
            Writer.WriteEndElement();

            Writer.WriteStartElement("uses");
            // Every queued use is sent on every sync. Nothing here removes a use; that happens
            // elsewhere.
            foreach (var use in model.PendingUses)
            {
                Writer.WriteStartElement("use");
                Writer.WriteAttributeString("type", ValidationInformation.TypeName(use.Type));
                Writer.WriteAttributeString("card-id", use.CardId.ToString());
                Writer.WriteAttributeString("client-timestamp", use.ClientTimestamp.ToString());
                // A use without validation info still gets its client-coupon-id,
                // generation-timestamp and server-id attributes, taken from a
                // ValidationInformation built from zeros.
                var info = use.ValidationInfo ?? new ValidationInformation(0, 0, 0);
                Writer.WriteAttributeString("client-coupon-id", info.ClientCouponId.ToString());
                Writer.WriteAttributeString("generation-timestamp", info.GenerationTimestamp.ToString());
                Writer.WriteAttributeString("server-id", info.ServerId.ToString());
                Writer.WriteAttributeString("purchase-amount", use.PurchaseAmount.ToString());
                Writer.WriteAttributeString("points-amount", use.PointsAmount.ToString());
                Writer.WriteAttributeString("multicode-count", use.MulticodeCount.ToString());
                // Booleans are written as the lowercase words true and false, as the protocol
                // expects, not as .NET's "True" and "False".
                Writer.WriteAttributeString("remote", use.IsRemote ? "true" : "false");
                Writer.WriteEndElement();
            }
            Writer.WriteEndElement();

            Writer.WriteStartElement("feedbacks");
            foreach (var feedback in model.FeedbackRecords)
            {
                Writer.WriteStartElement("feedback");
                Writer.WriteAttributeString("type", Response.FeedbackTypeToString(feedback.Type));
                Writer.WriteAttributeString("grade", feedback.CurrentRating.ToString());
                Writer.WriteAttributeString("client-coupon-id", feedback.Ccid.ToString());
                Writer.WriteAttributeString("order-id", feedback.OrderId.ToString());
                Writer.WriteAttributeString("sales-outlet-id", feedback.LastSelectedOutletId.ToString());
                Writer.WriteAttributeString("timestamp", feedback.CreationTimestamp.ToString());
                // A null message is written as empty CDATA, so every feedback element still has
                // text content.
                Writer.WriteCData(feedback.Message ?? "");
                Writer.WriteEndElement();
            }
            Writer.WriteEndElement();

            // The promo-code element is left out when the entered code is 0.
            if (model.EnteredPromoCode != 0)
            {
                WriteValueElement("promo-code", model.EnteredPromoCode.ToString());
            }

            // Always written: value carries the current setting and changed says whether it was
            // altered, so both flags are sent on every sync.
            Writer.WriteStartElement("subscription-to-push");
            Writer.WriteAttributeString("value", model.SubscriptionToPush ? "true" : "false");
            Writer.WriteAttributeString("changed", model.IsSubscriptionToPushChanged ? "true" : "false");
            Writer.WriteEndElement();

            // The token is sent only when it is neither null nor empty.
            if (!string.IsNullOrEmpty(model.DeviceToken))
            {
                WriteValueElement("device-token", model.DeviceToken);
            }

            if (model.RateAppOnMarketAnswer.HasValue)
            {
                // The enum member's name is turned into the wire value with ToKebabCase, so a name
                // such as DoNotDisturb becomes do-not-disturb.
                WriteValueElement("rate-app-answer", ToKebabCase(model.RateAppOnMarketAnswer.Value.ToString()));
            }

            // A card id of 0 leaves out the open-url-trigger element.
            if (model.OpenUrlTriggerCardId != 0)
            {
                Writer.WriteStartElement("open-url-trigger");
                Writer.WriteAttributeString("card-id", model.OpenUrlTriggerCardId.ToString());
                Writer.WriteEndElement();
            }

            // Both checks are needed. Without the PartnerInfo check, the Questions read would fail
            // when the flag is set but partner info is null.
            if (model.NeedToSendUserDataInSync && model.PartnerInfo != null)
            {
                Writer.WriteStartElement("personal-info");
                Writer.WriteAttributeString("last-edit-timestamp", model.UserDataLastEditTimestamp.ToString());
                Writer.WriteQuestions(model.PartnerInfo.Questions);
                Writer.WriteEndElement();
            }

            Writer.WriteStartElement("social-posts");
            // A null post list still produces an empty social-posts element. A null network or
            // message is written as empty text.
            if (model.UserSocialPosts != null)
            {
                foreach (var post in model.UserSocialPosts)
                {
                    Writer.WriteStartElement("post");
                    Writer.WriteAttributeString("network", post.Network ?? "");
                    Writer.WriteCData(post.Message ?? "");
                    Writer.WriteEndElement();
                }
            }
            Writer.WriteEndElement();

            Writer.WriteStartElement("likes");
            // The likes element is always written. Each source is skipped when its account or its
            // list is null, and likes from all networks are written in this fixed order.
            if (model.FacebookAccount != null && model.FacebookAccount.Likes != null)
            {
                WriteLikes("facebook", model.FacebookAccount.Likes);
            }
            if (model.VkontakteAccount != null && model.VkontakteAccount.Likes != null)
            {
                WriteLikes("vkontakte", model.VkontakteAccount.Likes);
            }
            if (model.InstagramLikes != null)
            {
                WriteLikes("instagram", model.InstagramLikes);
            }
            if (model.UserLikeTripadvisor != null)
            {
                // The single Tripadvisor like is wrapped in a one-item list so that it can go
                // through WriteLikes like the others.
                WriteLikes("tripadvisor", new List<Like> { model.UserLikeTripadvisor });
            }
            Writer.WriteEndElement();

            EndRequest();
        }

        /// <summary>
        /// Writes an empty element that has a single value attribute, for example &lt;device-token
        /// value="..."/&gt;.
        /// </summary>
        private void WriteValueElement(string name, string value)
        {
            Writer.WriteStartElement(name);
            Writer.WriteAttributeString("value", value);
            Writer.WriteEndElement();
        }

        private void WriteLikes(string network, IEnumerable<Like> likes)
        {
            // Null entries in a list are skipped. A null page id is written as an empty attribute.
            foreach (var like in likes.Where(l => l != null))
            {
                Writer.WriteStartElement("like");
                Writer.WriteAttributeString("network", network);
                Writer.WriteAttributeString("card-id", like.CardId.ToString());
                Writer.WriteAttributeString("page-id", like.PageId ?? "");
                Writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Puts a hyphen before each uppercase letter except the first and lowercases every
        /// character. DoNotDisturb gives do-not-disturb and Agree gives agree. Adjacent capitals
        /// each get a hyphen, so ABc gives a-bc, and an empty string gives an empty string.
        /// </summary>
        private static string ToKebabCase(string name)
        {
            var result = new System.Text.StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                if (char.IsUpper(name[i]) && i > 0)
                {
                    result.Append('-');
                }
                result.Append(char.ToLowerInvariant(name[i]));
            }
            return result.ToString();
        }
    }
}
