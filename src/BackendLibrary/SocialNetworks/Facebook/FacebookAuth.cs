using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;

namespace BackendLibrary.SocialNetworks.Facebook
{
    /// <summary>
    /// Facebook sign-in: the page it returns to carries "#access_token=…".
    /// </summary>
    public static class FacebookAuth
    {
        /// <summary>
        /// The sign-in page; it returns to a page whose url carries the token.
        /// </summary>
        public static string AuthorizeUri()
        {
            return Server.OutsideUrl("https://www.facebook.com/dialog/oauth?client_id=YOUR_FACEBOOK_APP_ID&redirect_uri=https://www.facebook.com/connect/login_success.html&response_type=token&scope=email,user_birthday,groups_access_member_info");
        }

        public static bool GetAccessToken(string url)
        {
            return SocialAuth.ApplyAccessToken(url, SocialAccount.SocialNetworkType.Facebook, Engine.Instance.Model.FacebookAccount, null);
        }
    }
}
