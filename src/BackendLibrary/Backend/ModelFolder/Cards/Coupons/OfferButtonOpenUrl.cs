/*
 * The open-url button of an Offer: its label, the target Url, whether to use the full browser, and
 * a TokenType string. Any non-null instance makes Offer.HasCtaButton true.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    [Serializable]
    [DataContract]
    public class OfferButtonOpenUrl
    {
        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Url { get; set; }

        [DataMember]
        public bool OpenInFullBrowser { get; set; }

        /// <summary>
        /// Kept as a plain string; nothing in this class reads or checks it.
        /// </summary>
        [DataMember]
        public string TokenType { get; set; }

        public OfferButtonOpenUrl()
        {
        }

        public OfferButtonOpenUrl(string title, string url, bool openInFullBrowser, string tokenType)
        {
            Title = title;
            Url = url;
            OpenInFullBrowser = openInFullBrowser;
            TokenType = tokenType;
        }
    }
}
