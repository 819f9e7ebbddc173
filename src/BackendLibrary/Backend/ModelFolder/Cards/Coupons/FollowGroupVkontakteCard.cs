/*
 * Coupon carrying a group link and the text shown after success. Unlike the other group card, it
 * has no group id.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    /// <summary>
    /// "Join our VK group" card.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FollowGroupVkontakteCard : Coupon
    {
        [DataMember]
        public string SuccessMessage { get; set; }

        [DataMember]
        public string Link { get; set; }

        public FollowGroupVkontakteCard()
        {
        }

        public FollowGroupVkontakteCard(int id, long version, string previewText, int priority, string successMessage, string link, int sectionId, string imageUrl)
            : base(id, version, previewText, "", "", sectionId, priority, imageUrl)
        {
            SuccessMessage = successMessage;
            Link = link;
        }
    }
}
