/*
 * Coupon carrying the group link, group id and success text needed for a group-join card. Its
 * constructor passes two empty strings and the shared card fields to the base. The three extra
 * values are stored as data members so they survive serialization.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    /// <summary>
    /// "Join our Facebook group" card; the join is checked through the client's Facebook account.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FollowGroupFacebookCard : Coupon
    {
        [DataMember]
        public string SuccessMessage { get; set; }

        [DataMember]
        public string Link { get; set; }

        [DataMember]
        public string GroupId { get; set; }

        public FollowGroupFacebookCard()
        {
        }

        public FollowGroupFacebookCard(int id, long version, string previewText, int priority, string successMessage, string link, string groupId, int sectionId, string imageUrl)
            : base(id, version, previewText, "", "", sectionId, priority, imageUrl)
        {
            SuccessMessage = successMessage;
            Link = link;
            GroupId = groupId;
        }
    }
}
