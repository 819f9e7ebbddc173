using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.SocialNetworks;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    /// <summary>
    /// Invite-a-friend card: what to post on each social network, the partner's link, the QR link
    /// and the SMS text, all carrying the client's invite promo code.
    /// </summary>
    [Serializable]
    [DataContract]
    public class InviteFriendCard : Coupon
    {
        /// <summary>
        /// One wall text variant; LinkTail is appended to the link (e.g. "&amp;campaign=vk").
        /// </summary>
        [Serializable]
        [DataContract]
        public class WallText
        {
            [DataMember]
            public string Text { get; set; }

            [DataMember]
            public string LinkTail { get; set; }

            [DataMember]
            public bool IsLongText { get; set; }

            public WallText()
            {
            }

            public WallText(string text, string linkTail, bool isLongText)
            {
                Text = text;
                LinkTail = linkTail;
                IsLongText = isLongText;
            }
        }

        /// <summary>
        /// A bonus line of the card; Points is -1 when the inviter gets no points for it.
        /// </summary>
        [Serializable]
        [DataContract]
        public class InviteFriendBonus
        {
            [DataMember]
            public string Description { get; set; }

            [DataMember]
            public int Priority { get; set; }

            [DataMember]
            public int Points { get; set; }

            public InviteFriendBonus()
            {
            }

            public InviteFriendBonus(string text, int priority, int pointsForMe)
            {
                Description = text;
                Priority = priority;
                Points = pointsForMe;
            }
        }

        /// <summary>
        /// The placeholder the server puts in its texts for the client's invite promo code.
        /// </summary>
        public const string PromoCodePlaceholder = "#_PROMOCODE_#";

        [DataMember]
        public string Header { get; set; }

        [DataMember]
        public string WallPostText { get; set; }

        [DataMember]
        public string LpLink { get; set; }

        [DataMember]
        public List<SocialAccount.SocialNetworkType> NetworkList { get; set; }

        [DataMember]
        public List<InviteFriendBonus> InviteFriendBonuses { get; set; }

        [DataMember(Name = "QrCodeLink")]
        private string _qrCodeLink;

        public string QrCodeLink
        {
            get { return InsertPromoCode(_qrCodeLink); }
            set { _qrCodeLink = value; }
        }

        [DataMember]
        public string SmsText { get; set; }

        [DataMember]
        public List<WallText> WallTexts { get; set; }

        public InviteFriendCard()
        {
        }

        public InviteFriendCard(int id, long version, string previewText, string shortDescription, string offerDetails, int priority, int sectionId,
            string wallText, string lpLink, List<SocialAccount.SocialNetworkType> networks, string header, List<InviteFriendBonus> bonuses,
            string qrCodeLink, string smsText, string imageUrl, List<WallText> wallTexts)
            : base(id, version, previewText, shortDescription, offerDetails, sectionId, priority, imageUrl)
        {
            WallPostText = wallText;
            LpLink = lpLink;
            NetworkList = networks ?? new List<SocialAccount.SocialNetworkType>();
            Header = header;
            InviteFriendBonuses = bonuses ?? new List<InviteFriendBonus>();
            InviteFriendBonuses.Sort((first, second) => second.Priority.CompareTo(first.Priority));
            QrCodeLink = qrCodeLink;
            SmsText = smsText;
            WallTexts = wallTexts ?? new List<WallText>();
        }

        protected override LPImage CreateBigImage(string imageUrl)
        {
            return LPImage.CreateInviteFriendCardImage(this, imageUrl);
        }

        /// <summary>
        /// The partner link without its scheme, e.g. "lp.example/i?c=1" for "https://lp.example/i?c=1".
        /// </summary>
        public string LpLinkWithoutPrefix
        {
            get
            {
                var link = InsertPromoCode(LpLink) ?? "";
                if (link.StartsWith("https://"))
                {
                    return link.Substring("https://".Length);
                }
                if (link.StartsWith("http://"))
                {
                    return link.Substring("http://".Length);
                }
                return link;
            }
        }

        public string GetSmsText()
        {
            return InsertPromoCode(SmsText);
        }

        /// <summary>
        /// The text to post on a network: its own wall text when the server sent one (the long one
        /// for networks without a length limit), else the common wall text.
        /// </summary>
        public string GetWallText(bool longText)
        {
            WallText wallText = null;
            foreach (var text in WallTexts)
            {
                if (text.IsLongText == longText)
                {
                    wallText = text;
                    break;
                }
            }
            return InsertPromoCode(wallText != null ? wallText.Text : WallPostText);
        }

        public string GetLink(bool longText)
        {
            foreach (var text in WallTexts)
            {
                if (text.IsLongText == longText)
                {
                    return InsertPromoCode(LpLink) + text.LinkTail;
                }
            }
            return InsertPromoCode(LpLink);
        }

        public static string InsertPromoCode(string text)
        {
            if (text == null)
            {
                return null;
            }
            var model = Engine.Instance != null ? Engine.Instance.Model : null;
            var code = model != null && model.InviteFriendPromoCode != null ? model.InviteFriendPromoCode.Code.ToString() : "";
            return text.Replace(PromoCodePlaceholder, code);
        }
    }
}
