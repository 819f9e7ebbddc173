using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    /// <summary>
    /// "Follow us on Instagram" card; PageId is the account to follow (the group id the server
    /// sent).
    /// </summary>
    [Serializable]
    [DataContract]
    public class FollowInstagramCard : Coupon
    {
        [DataMember]
        public string SuccessMessage { get; set; }

        [DataMember]
        public string Link { get; set; }

        [DataMember]
        public string PageId { get; set; }

        public FollowInstagramCard()
        {
        }

        public FollowInstagramCard(int id, long version, string previewText, int priority, string successMessage, string link, string groupId, int sectionId, string imageUrl)
            : base(id, version, previewText, "", "", sectionId, priority, imageUrl)
        {
            SuccessMessage = successMessage;
            Link = link;
            PageId = groupId;
        }
    }
}
