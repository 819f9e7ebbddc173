/*
 * A coupon with no fields of its own; its constructor passes empty strings to Coupon for the short
 * description and the offer details.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    [Serializable]
    [DataContract]
    public class ShowFeedbackFormCard : Coupon
    {
        public ShowFeedbackFormCard()
        {
        }

        public ShowFeedbackFormCard(int id, long version, string previewText, int priority, int sectionId, string imageUrl)
            : base(id, version, previewText, "", "", sectionId, priority, imageUrl)
        {
        }
    }
}
