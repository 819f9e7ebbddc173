using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    /// <summary>
    /// The partner's points of sale on a map; null outlets fall back to the partner's list.
    /// </summary>
    [Serializable]
    [DataContract]
    public class PosOnMapCard : Coupon
    {
        [DataMember]
        public List<Outlet> Outlets { get; set; }

        public PosOnMapCard()
        {
        }

        public PosOnMapCard(int id, long version, string previewText, string shortDescription, string offerDetails, int priority, int sectionId, List<Outlet> outlets, string imageUrl)
            : base(id, version, previewText, shortDescription, offerDetails, sectionId, priority, imageUrl)
        {
            Outlets = outlets;
        }
    }
}
