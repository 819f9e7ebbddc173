using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.UserInterface;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.ModelFolder.Cards
{
    /// <summary>
    /// A server card of the main screen: it belongs to a section, has a preview and a big image
    /// loaded from the image server, and is ranked by the partner's weights.
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class Card : AbstractCard
    {
        [DataMember]
        public int SectionId { get; set; }

        [DataMember]
        public string ImageUrl { get; set; }

        [DataMember]
        public LPImage BigImage { get; set; }

        [DataMember]
        public bool WasOpened { get; set; }

        /// <summary>
        /// Milliseconds since 1970 (server time) after which the card is no longer valid; 0 = never.
        /// </summary>
        [DataMember]
        public long ExpirationTimestamp { get; set; }

        protected Card()
        {
        }

        protected Card(int id, long version, string previewText, int sectionId, long priority, string imageUrl)
            : base(id, version, previewText, (int) priority)
        {
            SectionId = sectionId;
            ImageUrl = imageUrl;
            PreviewImage = CreatePreviewImage(imageUrl);
            BigImage = CreateBigImage(imageUrl);
        }

        protected virtual LPImage CreatePreviewImage(string imageUrl)
        {
            return LPImage.CreatePreviewImage(this, imageUrl);
        }

        protected virtual LPImage CreateBigImage(string imageUrl)
        {
            return LPImage.CreateCardImage(this, imageUrl);
        }

        public bool IsExpired()
        {
            return ExpirationTimestamp > 0 && ExpirationTimestamp <= LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow);
        }

        /// <summary>
        /// Ranking on the main screen from the partner's weights: priority, not yet opened, used in
        /// a message, a coming expiration (within three days) and an action button.
        /// </summary>
        public virtual long Weight
        {
            get
            {
                var partnerInfo = Engine.Instance != null && Engine.Instance.Model != null ? Engine.Instance.Model.PartnerInfo : null;
                if (partnerInfo == null)
                {
                    return Priority;
                }
                long weight = (long) Priority * Math.Max(1, partnerInfo.PriorityWeight);
                if (!WasOpened)
                {
                    weight += partnerInfo.WasOpenedWeight;
                }
                if (this is Coupons.Coupon && (this as Coupons.Coupon).WasUsedInMessageWithCard)
                {
                    weight += partnerInfo.CardWasUsedInMessageWeight;
                }
                if (ExpirationTimestamp > 0 && ExpirationTimestamp - LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow) < 3L * 24 * 3600 * 1000)
                {
                    weight += partnerInfo.ExpirationTimestampIsComingWeight;
                }
                if (HasCtaButton())
                {
                    weight += partnerInfo.HavingCtaButtonWeight;
                }
                return weight;
            }
        }

        protected virtual bool HasCtaButton()
        {
            return false;
        }

        /// <summary>
        /// Sorts in place, best first; equal weights keep priority order, then id.
        /// </summary>
        public static void SortByWeight(List<Card> cards)
        {
            cards.Sort((first, second) =>
            {
                var result = second.Weight.CompareTo(first.Weight);
                if (result != 0)
                {
                    return result;
                }
                result = PriorityComparator(first, second);
                return result != 0 ? result : first.Id.CompareTo(second.Id);
            });
        }

        public override MainScreenElementType GetScreenCardType(ApplicationScreenType type = ApplicationScreenType.Default)
        {
            if (this is LoyaltyCard)
            {
                return MainScreenElementType.SpecialCardElement;
            }
            return MainScreenElementType.SimpleCardElement;
        }
    }
}
