/*
 * Describes a client's social-network account and reads its profile from the network's public API.
 * ProfileUrl builds the request for each network. DownloadUserInfo fetches it through GetJson and
 * copies the fields into the account, with Value turning missing or JSON-null fields into null.
 * GetJson is a blocking GET that the like checks share and call from background tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.LogFolder;
using Newtonsoft.Json.Linq;

namespace BackendLibrary.SocialNetworks
{
    /// <summary>
    /// The client's account in a social network: signed in while AccessToken is set, with the
    /// profile read from the network and the group joins (likes) made for cards.
    /// </summary>
    [Serializable]
    [DataContract]
    public class SocialAccount
    {
        public enum SocialNetworkType
        {
            Vkontakte,
            Facebook,
            Twitter,
            Odnoklassniki,
            Google
        }

        [DataMember]
        public SocialNetworkType NetworkType { get; set; }

        [DataMember]
        public string AccessToken { get; set; }

        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string BirthDate { get; set; }

        [DataMember]
        public string Email { get; set; }

        /// <summary>
        /// Group joins made for cards, looked up by card id; the parameterless constructor starts
        /// the list empty.
        /// </summary>
        [DataMember]
        public List<Like> Likes { get; set; }

        public SocialAccount()
        {
            Likes = new List<Like>();
        }

        /// <summary>
        /// An empty, signed-out account of the network.
        /// </summary>
        public SocialAccount(SocialNetworkType type) : this()
        {
            NetworkType = type;
        }

        public Like FindLikeByCardId(int cardId)
        {
            // Returns the first like for the card, or null; any further likes with the same card
            // id are ignored.
            return Likes.FirstOrDefault(like => like.CardId == cardId);
        }

        /// <summary>
        /// The network's API address for the signed-in user's profile.
        /// </summary>
        private static string ProfileUrl(SocialAccount account)
        {
            // A missing token becomes an empty string rather than being passed to the escape call
            // as null.
            var token = Uri.EscapeDataString(account.AccessToken ?? "");
            switch (account.NetworkType)
            {
                case SocialNetworkType.Vkontakte:
                    return "https://api.vk.com/method/users.get?fields=bdate&v=5.131&access_token=" + token +
                           (string.IsNullOrEmpty(account.Id) ? "" : "&user_ids=" + Uri.EscapeDataString(account.Id));
                case SocialNetworkType.Facebook:
                    return "https://graph.facebook.com/me?fields=id,first_name,last_name,email,birthday&access_token=" + token;
                case SocialNetworkType.Odnoklassniki:
                    return "https://api.ok.ru/api/users/getCurrentUser?fields=uid,first_name,last_name,birthday,email&access_token=" + token;
                case SocialNetworkType.Google:
                    return "https://www.googleapis.com/oauth2/v3/userinfo?access_token=" + token;
                // Twitter and any other network have no profile request, so DownloadUserInfo does
                // nothing for them.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reads the signed-in user's profile from the network into the account; failures are
        /// logged and leave the account as it was.
        /// </summary>
        public static void DownloadUserInfo(SocialAccount account)
        {
            if (account == null || string.IsNullOrEmpty(account.AccessToken))
            {
                return;
            }
            var url = ProfileUrl(account);
            if (url == null)
            {
                return;
            }
            try
            {
                var profile = GetJson(url);
                switch (account.NetworkType)
                {
                    case SocialNetworkType.Vkontakte:
                        // VK wraps the user in a response array. A reply without one, such as an
                        // error object, yields null and a warning.
                        var user = profile["response"] is JArray ? ((JArray) profile["response"]).FirstOrDefault() as JObject : null;
                        if (user == null)
                        {
                            LpLogger.LOG_W("No user in vk profile reply");
                            return;
                        }
                        // Id and Email keep their old values when the reply lacks them, while
                        // names and birth date are overwritten, with null if they are absent.
                        account.Id = Value(user, "id") ?? account.Id;
                        account.FirstName = Value(user, "first_name");
                        account.LastName = Value(user, "last_name");
                        account.BirthDate = Value(user, "bdate");
                        break;
                    case SocialNetworkType.Facebook:
                        account.Id = Value(profile, "id") ?? account.Id;
                        account.FirstName = Value(profile, "first_name");
                        account.LastName = Value(profile, "last_name");
                        account.BirthDate = Value(profile, "birthday");
                        account.Email = Value(profile, "email") ?? account.Email;
                        break;
                    case SocialNetworkType.Odnoklassniki:
                        account.Id = Value(profile, "uid") ?? account.Id;
                        account.FirstName = Value(profile, "first_name");
                        account.LastName = Value(profile, "last_name");
                        account.BirthDate = Value(profile, "birthday");
                        account.Email = Value(profile, "email") ?? account.Email;
                        break;
                    // Nothing is read into BirthDate for Google, so it keeps its old value.
                    case SocialNetworkType.Google:
                        account.Id = Value(profile, "sub") ?? account.Id;
                        account.FirstName = Value(profile, "given_name");
                        account.LastName = Value(profile, "family_name");
                        account.Email = Value(profile, "email") ?? account.Email;
                        break;
                }
            }
            catch (Exception e)
            {
                // Request, timeout and parse errors from GetJson end here as a warning.
                LpLogger.LOG_W("Cant download user info for " + account.NetworkType, e);
            }
        }

        private static string Value(JObject json, string name)
        {
            var token = json[name];
            // A string value gives its raw text; a number such as 42 gives "42"; a nested object
            // gives its JSON text.
            return token == null || token.Type == JTokenType.Null ? null : token.ToString();
        }

        /// <summary>
        /// GET of an outside API (through Server.OutsideUrl) answering JSON.
        /// </summary>
        internal static JObject GetJson(string url)
        {
            // Each call uses a new client with a 30-second timeout, and the client is disposed
            // when the call ends.
            using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
            {
                // Blocks the calling thread until the reply arrives. A failed or timed-out request
                // surfaces as an exception, which every caller in this code catches and logs.
                var body = client.GetStringAsync(Server.OutsideUrl(url)).Result;
                // Throws unless the body is a JSON object.
                return JObject.Parse(body);
            }
        }
    }
}
