using System;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;

namespace BackendLibrary.SocialNetworks.Odnoklassniki
{
    /// <summary>
    /// Sharing an invite on Odnoklassniki through its share page (no API application needed).
    /// </summary>
    public static class OdnoklassnikiAuth
    {
        /// <summary>
        /// Set once the sign-in page returned its code.
        /// </summary>
        public static bool GetCodeOK { get; private set; }

        public static string Code { get; private set; }

        /// <summary>
        /// The sign-in page; it returns to a page whose url carries a code.
        /// </summary>
        public static string AuthorizeUri()
        {
            return Server.OutsideUrl("https://connect.ok.ru/oauth/authorize?client_id=YOUR_OK_APP_ID&scope=VALUABLE_ACCESS&response_type=code&redirect_uri=https://ok.ru/blank.html&layout=m");
        }

        public static string PostUriWithoutApi(InviteFriendCard card)
        {
            return Server.OutsideUrl("https://connect.ok.ru/offer?url=" + Uri.EscapeDataString(card.GetLink(true) ?? "") +
                                     "&title=" + Uri.EscapeDataString(card.GetWallText(true) ?? ""));
        }

        public static bool ContainsCode(string url)
        {
            return SocialAuth.GetUrlParameters(url).ContainsKey("code");
        }

        /// <summary>
        /// Takes the code from the page url, then opens the share page of the card; the post is
        /// kept for the next sync.
        /// </summary>
        public static void GetCode(string url, InviteFriendCard card)
        {
            string code;
            if (!SocialAuth.GetUrlParameters(url).TryGetValue("code", out code) || string.IsNullOrEmpty(code))
            {
                GetCodeOK = false;
                return;
            }
            Code = code;
            GetCodeOK = true;
            if (card == null)
            {
                return;
            }
            lock (Model.Lock)
            {
                Engine.Instance.Model.UserSocialPosts.Add(new SocialPost("odk", card.GetWallText(true)));
            }
            LpBackend.Instance.Frontend.OpenUrl(PostUriWithoutApi(card), true);
        }
    }
}
