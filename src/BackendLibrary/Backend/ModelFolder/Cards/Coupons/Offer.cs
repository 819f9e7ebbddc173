/*
 * An offer coupon with an expiry time and up to two optional buttons; HasCtaButton reports true
 * when either button is set.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    /// <summary>
    /// Information card with an optional open-url and an optional call button.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Offer : Coupon
    {
        [DataMember]
        public OfferButtonOpenUrl OpenUrlButton { get; set; }

        [DataMember]
        public OfferButtonCall CallButton { get; set; }

        public Offer()
        {
        }

        public Offer(int id, long version, string previewText, string shortDescription, string offerDetails, int priority, int sectionId,
            long expirationTimestamp, string imageUrl, OfferButtonOpenUrl openUrlButton, OfferButtonCall callButton)
            : base(id, version, previewText, shortDescription, offerDetails, sectionId, priority, imageUrl)
        {
            // The base constructor call does not take the expiry, so the inherited property is set
            // here after base runs.
            ExpirationTimestamp = expirationTimestamp;
            OpenUrlButton = openUrlButton;
            CallButton = callButton;
        }

        /// <summary>
        /// Either button alone is enough: with only CallButton set the result is still true, and
        /// with both null it is false.
        /// </summary>
        protected override bool HasCtaButton()
        {
            return OpenUrlButton != null || CallButton != null;
        }
    }
}
