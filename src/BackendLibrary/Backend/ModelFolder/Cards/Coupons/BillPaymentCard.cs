/*
 * Coupon with no extra fields. Its constructor passes empty strings for two text arguments of the
 * base.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    [Serializable]
    [DataContract]
    public class BillPaymentCard : Coupon
    {
        public BillPaymentCard()
        {
        }

        public BillPaymentCard(int id, long version, string previewText, int sectionId, int priority, string imageUrl)
            : base(id, version, previewText, "", "", sectionId, priority, imageUrl)
        {
        }
    }
}
