using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;

namespace BackendLibrary.SocialNetworks.Vkontakte
{
    /// <summary>
    /// VK sign-in: the page it returns to carries "#access_token=…&amp;user_id=…".
    /// </summary>
    public static class VkontakteAuth
    {
        /// <summary>
        /// The sign-in page; it returns to a page whose url carries the token.
        /// </summary>
        public static string AuthorizeUri()
        {
            return Server.OutsideUrl("https://oauth.vk.com/authorize?client_id=YOUR_VK_APP_ID&display=mobile&redirect_uri=https://oauth.vk.com/blank.html&scope=groups,wall,offline,email&response_type=token&v=5.131");
        }

        public static bool GetAccessToken(string url)
        {
            return SocialAuth.ApplyAccessToken(url, SocialAccount.SocialNetworkType.Vkontakte, Engine.Instance.Model.VkontakteAccount, "user_id");
        }
    }
}
