/*
 * Coupon that asks for a promo code. TextToAskPromoCode holds the prompt text.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    [Serializable]
    [DataContract]
    public class EnterPromoCodeCard : Coupon
    {
        [DataMember]
        public string TextToAskPromoCode { get; set; }

        public EnterPromoCodeCard()
        {
        }

        public EnterPromoCodeCard(int id, long version, string previewText, string textToAskPromoCode, int priority, int sectionId, string imageUrl)
            : base(id, version, previewText, "", "", sectionId, priority, imageUrl)
        {
            TextToAskPromoCode = textToAskPromoCode;
        }
    }
}
