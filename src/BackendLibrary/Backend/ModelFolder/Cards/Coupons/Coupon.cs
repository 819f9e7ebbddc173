using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    /// <summary>
    /// Base of the coupon cards the server sends in "coupons": texts of the card screen and the
    /// mark set when a server message referred to the card.
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class Coupon : Card
    {
        [DataMember]
        public string ShortDescription { get; set; }

        [DataMember]
        public string OfferDetails { get; set; }

        [DataMember]
        public bool WasUsedInMessageWithCard { get; set; }

        [DataMember]
        public PeriodInterval ActualPeriod { get; set; }

        protected Coupon()
        {
        }

        protected Coupon(int id, long version, string previewText, string shortDescription, string offerDetails, int sectionId, long priority, string imageUrl)
            : base(id, version, previewText, sectionId, priority, imageUrl)
        {
            ShortDescription = shortDescription;
            OfferDetails = offerDetails;
        }
    }
}
