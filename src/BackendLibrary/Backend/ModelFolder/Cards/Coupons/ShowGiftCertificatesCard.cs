/*
 * A coupon type with no fields, set apart only by its type; its constructor gives Coupon empty
 * strings for both description texts.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    [Serializable]
    [DataContract]
    public class ShowGiftCertificatesCard : Coupon
    {
        public ShowGiftCertificatesCard()
        {
        }

        public ShowGiftCertificatesCard(int id, long version, string previewText, int priority, int sectionId, string imageUrl)
            : base(id, version, previewText, "", "", sectionId, priority, imageUrl)
        {
        }
    }
}
