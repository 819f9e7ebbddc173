using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    /// <summary>
    /// Entry to the menu: the classic delivery menu, or the digital-ordering module.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ShowMenuCard : Coupon
    {
        [DataMember]
        public bool IsDigitalOrdering { get; set; }

        public ShowMenuCard()
        {
        }

        public ShowMenuCard(int id, long version, string previewText, int priority, int sectionId, string imageUrl, bool digitalOrderingEnabled)
            : base(id, version, previewText, "", "", sectionId, priority, imageUrl)
        {
            IsDigitalOrdering = digitalOrderingEnabled;
        }
    }
}
