using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// A joined group / follow / review the client made for a card; it travels with the next sync
    /// until the server reports it processed.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Like
    {
        [DataMember]
        public int CardId { get; set; }

        [DataMember]
        public string PageId { get; set; }

        [DataMember]
        public bool IsLiked { get; set; }

        /// <summary>
        /// The join is checked again when the application comes back.
        /// </summary>
        [DataMember]
        public bool NeedToCheckLike { get; set; }

        public Like()
        {
        }

        public Like(int cardId, string pageId, bool isLiked, bool needToCheckLike)
        {
            CardId = cardId;
            PageId = pageId;
            IsLiked = isLiked;
            NeedToCheckLike = needToCheckLike;
        }
    }
}
