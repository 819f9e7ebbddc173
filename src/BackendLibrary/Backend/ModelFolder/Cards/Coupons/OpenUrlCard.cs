using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    /// <summary>
    /// A card that opens web pages. A trigger card watches the page: reaching TriggerNavigatingUrl
    /// or a page whose html matches TriggerHtmlRegex counts as done.
    /// </summary>
    [Serializable]
    [DataContract]
    public class OpenUrlCard : MultiItemCard
    {
        [DataMember]
        public bool OpenInFullBrowser { get; set; }

        /// <summary>
        /// Non-empty: a personal url token of this type is fetched before the page opens.
        /// </summary>
        [DataMember]
        public string SecureTokenType { get; set; }

        [DataMember]
        public string TriggerNavigatingUrl { get; set; }

        [DataMember]
        public string TriggerHtmlRegex { get; set; }

        public OpenUrlCard()
        {
        }

        public OpenUrlCard(int id, long version, string previewText, int priority, List<ButtonItem> buttons, bool inFullBrowser, int sectionId,
            string imageUrl, string tokenType, string navigatingUrl, string htmlRegex)
            : base(id, version, previewText, priority, buttons, sectionId, imageUrl)
        {
            OpenInFullBrowser = inFullBrowser;
            SecureTokenType = tokenType;
            TriggerNavigatingUrl = navigatingUrl;
            TriggerHtmlRegex = htmlRegex;
        }

        public bool IsTriggerCard()
        {
            return !string.IsNullOrEmpty(TriggerNavigatingUrl) || !string.IsNullOrEmpty(TriggerHtmlRegex);
        }

        public bool IsTriggeredByUrl(string url)
        {
            return !string.IsNullOrEmpty(TriggerNavigatingUrl) && !string.IsNullOrEmpty(url) && url.StartsWith(TriggerNavigatingUrl);
        }

        public bool IsTriggeredByHtml(string html)
        {
            if (string.IsNullOrEmpty(TriggerHtmlRegex) || string.IsNullOrEmpty(html))
            {
                return false;
            }
            try
            {
                return Regex.IsMatch(html, TriggerHtmlRegex);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
