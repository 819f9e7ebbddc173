// Stand-in of the social networks' sign-in pages and APIs (VK, Facebook, Google, Instagram, Odnoklassniki): profiles made from the access token, memberships only as a test set them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Server.Outside
{
    public class SocialProfile
    {
        public string Login;
        public string Id;
        public string FirstName;
        public string LastName;
        public DateTime Birthday;
        public string Email;
    }

    public class SocialNetworks
    {
        public const string DefaultLogin = "anna.petrova@mail.example";

        private readonly object _lock = new object();
        private readonly HashSet<string> _members = new HashSet<string>();
        private readonly List<KeyValuePair<string, string>> _wallPosts = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// The login the sign-in pages offer (the person at the device signs in as this user).
        /// </summary>
        public string Login { get; set; }

        public SocialNetworks()
        {
            Login = DefaultLogin;
        }

        /// <summary>
        /// The access token a network's sign-in gives the login ("vk", "fb", "ig", "ok", "google").
        /// </summary>
        public static string TokenFor(string network, string login)
        {
            // The token holds the login in unpadded base64url after the network prefix, and
            // Profile reads the login back with no lookup. The networks instead issue opaque
            // tokens that only their servers can resolve.
            var data = Convert.ToBase64String(Encoding.UTF8.GetBytes(login)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            return Normalize(network) + "." + data;
        }

        /// <summary>
        /// The profile the token stands for; null for a token no sign-in gave.
        /// </summary>
        public static SocialProfile Profile(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }
            // Only the text after the first dot is read, so a token from one network's sign-in is
            // also accepted by every other network's API here. Real tokens belong to the network
            // that issued them.
            var dot = token.IndexOf('.');
            if (dot < 0)
            {
                return null;
            }
            string login;
            try
            {
                var data = token.Substring(dot + 1).Replace('-', '+').Replace('_', '/');
                data = data.PadRight(data.Length + (4 - data.Length % 4) % 4, '=');
                login = Encoding.UTF8.GetString(Convert.FromBase64String(data));
            }
            catch (Exception)
            {
                return null;
            }
            return ProfileOf(login);
        }

        /// <summary>
        /// A person made from a login "first.last@host": names from its parts, a stable id and
        /// birthday from its hash.
        /// </summary>
        public static SocialProfile ProfileOf(string login)
        {
            if (string.IsNullOrWhiteSpace(login))
            {
                return null;
            }
            var local = login.Split('@')[0];
            var parts = local.Split(new[] { '.', '_', '-' }, StringSplitOptions.RemoveEmptyEntries);
            var hash = (uint)login.ToLowerInvariant().Aggregate(7, (h, c) => unchecked(h * 31 + c));
            return new SocialProfile
            {
                Login = login,
                Id = (100000 + hash % 900000000).ToString(CultureInfo.InvariantCulture),
                FirstName = Capitalize(parts.Length > 0 ? parts[0] : local),
                LastName = Capitalize(parts.Length > 1 ? parts[parts.Length - 1] : ""),
                Birthday = new DateTime(1970 + (int)(hash % 31), 1 + (int)(hash / 31 % 12), 1 + (int)(hash / 372 % 28)),
                Email = login.Contains("@") ? login : null
            };
        }

        private static string Capitalize(string text)
        {
            return string.IsNullOrEmpty(text) ? "" : char.ToUpperInvariant(text[0]) + text.Substring(1).ToLowerInvariant();
        }

        public static string Normalize(string network)
        {
            switch ((network ?? "").ToLowerInvariant())
            {
                case "vkontakte":
                case "vk":
                    return "vk";
                case "facebook":
                case "fb":
                    return "fb";
                case "instagram":
                case "ig":
                    return "ig";
                case "odnoklassniki":
                case "odk":
                case "ok":
                    return "ok";
                default:
                    return (network ?? "").ToLowerInvariant();
            }
        }

        private static string UserId(string userOrToken)
        {
            var profile = Profile(userOrToken) ?? (userOrToken != null && userOrToken.Contains("@") ? ProfileOf(userOrToken) : null);
            return profile != null ? profile.Id : userOrToken;
        }

        public void SetMember(string network, string userOrToken, string groupId, bool member)
        {
            var key = Normalize(network) + "|" + UserId(userOrToken) + "|" + groupId;
            lock (_lock)
            {
                if (member)
                {
                    _members.Add(key);
                }
                else
                {
                    _members.Remove(key);
                }
            }
        }

        public bool IsMember(string network, string userId, string groupId)
        {
            lock (_lock)
            {
                return _members.Contains(Normalize(network) + "|" + userId + "|" + groupId);
            }
        }

        /// <summary>
        /// The wall posts made through the APIs: network ("vk", "fb") and text.
        /// </summary>
        public List<KeyValuePair<string, string>> WallPosts
        {
            get { lock (_lock) { return _wallPosts.ToList(); } }
        }

        private string AddWallPost(string network, string text)
        {
            lock (_lock)
            {
                _wallPosts.Add(new KeyValuePair<string, string>(network, text));
                return _wallPosts.Count.ToString(CultureInfo.InvariantCulture);
            }
        }

        public List<string> Groups(string network, string userId)
        {
            var prefix = Normalize(network) + "|" + userId + "|";
            lock (_lock)
            {
                return _members.Where(key => key.StartsWith(prefix)).Select(key => key.Substring(prefix.Length)).ToList();
            }
        }

        // ---- sign-in pages ----

        /// <summary>
        /// A network's sign-in page: GET shows the form, POST signs in and returns to the app's
        /// redirect address with the token (or the code for Odnoklassniki).
        /// </summary>
        public void SignIn(Exchange exchange, string network, string title)
        {
            // Any redirect_uri is accepted, and client_id, scope and state are never read, so the
            // redirect carries no state back. The networks check the address against the
            // registered application and echo state in the redirect.
            var redirect = exchange.Q("redirect_uri");
            if (string.IsNullOrEmpty(redirect))
            {
                exchange.Html(Page(title, "<p>The application gave no return address.</p>"), 400);
                return;
            }
            if (exchange.Method != "POST")
            {
                exchange.Html(Page(title, "<p>" + WebUtility.HtmlEncode(title) + ": allow the application to use your profile?</p>"
                    + "<form method=\"post\"><input type=\"text\" name=\"login\" value=\"" + WebUtility.HtmlEncode(Login) + "\"/>"
                    + "<input type=\"submit\" value=\"Allow\"/></form>"));
                return;
            }
            var login = Exchange.Get(Exchange.ParsePairs(exchange.BodyText, true), "login");
            var profile = ProfileOf(string.IsNullOrWhiteSpace(login) ? Login : login);
            var token = TokenFor(network, profile.Login);
            string target;
            switch (Normalize(network))
            {
                // The code here is the access token itself, so a client can use it without
                // exchanging it. Odnoklassniki issues a code that must be exchanged at its token
                // endpoint for an access token.
                case "ok":
                    target = redirect + (redirect.Contains("?") ? "&" : "?") + "code=" + token;
                    break;
                case "ig":
                    target = redirect + "#access_token=" + token;
                    break;
                case "vk":
                    target = redirect + "#access_token=" + token + "&expires_in=0&user_id=" + profile.Id + (profile.Email == null ? "" : "&email=" + profile.Email);
                    break;
                default:
                    target = redirect + "#access_token=" + token + "&expires_in=5183999";
                    break;
            }
            exchange.Redirect(target);
        }

        public static string Page(string title, string body)
        {
            return "<html><head><title>" + WebUtility.HtmlEncode(title) + "</title></head><body><h1>" + WebUtility.HtmlEncode(title) + "</h1>" + body + "</body></html>";
        }

        // ---- APIs ----

        public void Vk(Exchange exchange, string method)
        {
            var profile = Profile(exchange.Q("access_token"));
            if (profile == null)
            {
                exchange.Json(new JObject { ["error"] = new JObject { ["error_code"] = 5, ["error_msg"] = "User authorization failed: invalid access_token" } });
                return;
            }
            switch (method)
            {
                case "users.get":
                    // bdate is always included here. VK's users.get returns only id, first_name
                    // and last_name unless bdate is requested in its fields parameter.
                    exchange.Json(new JObject
                    {
                        ["response"] = new JArray(new JObject
                        {
                            ["id"] = long.Parse(profile.Id),
                            ["uid"] = long.Parse(profile.Id),
                            ["first_name"] = profile.FirstName,
                            ["last_name"] = profile.LastName,
                            ["bdate"] = profile.Birthday.Day + "." + profile.Birthday.Month + "." + profile.Birthday.Year
                        })
                    });
                    return;
                case "groups.isMember":
                    exchange.Json(new JObject { ["response"] = IsMember("vk", profile.Id, exchange.Q("group_id")) ? 1 : 0 });
                    return;
                case "wall.post":
                    exchange.Json(new JObject { ["response"] = new JObject { ["post_id"] = long.Parse(AddWallPost("vk", exchange.Q("message"))) } });
                    return;
                default:
                    exchange.Json(new JObject { ["error"] = new JObject { ["error_code"] = 3, ["error_msg"] = "Unknown method passed" } });
                    return;
            }
        }

        public void Facebook(Exchange exchange, string path)
        {
            var form = exchange.FormValues();
            var profile = Profile(exchange.Q("access_token") ?? Exchange.Get(form, "access_token"));
            if (profile == null)
            {
                exchange.Json(new JObject { ["error"] = new JObject { ["message"] = "Invalid OAuth access token.", ["type"] = "OAuthException", ["code"] = 190 } }, 400);
                return;
            }
            if (path == "me")
            {
                // All of these fields are returned unasked. Facebook's /me returns only id and
                // name unless the fields parameter names the others.
                var me = new JObject
                {
                    ["id"] = profile.Id,
                    ["first_name"] = profile.FirstName,
                    ["last_name"] = profile.LastName,
                    ["birthday"] = profile.Birthday.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)
                };
                if (profile.Email != null)
                {
                    me["email"] = profile.Email;
                }
                exchange.Json(me);
                return;
            }
            if (path == "me/feed" && exchange.Method == "POST")
            {
                exchange.Json(new JObject { ["id"] = profile.Id + "_" + AddWallPost("fb", Exchange.Get(form, "message")) });
                return;
            }
            if (path == "me/groups")
            {
                exchange.Json(new JObject { ["data"] = new JArray(Groups("fb", profile.Id).Select(group => new JObject { ["id"] = group })) });
                return;
            }
            exchange.Json(new JObject { ["error"] = new JObject { ["message"] = "Unknown path components: /" + path, ["type"] = "OAuthException", ["code"] = 2500 } }, 400);
        }

        public void Google(Exchange exchange, string path)
        {
            var profile = Profile(exchange.Q("access_token"));
            if (profile == null)
            {
                exchange.Json(new JObject { ["error"] = "invalid_token", ["error_description"] = "Invalid Credentials" }, 401);
                return;
            }
            if (path == "oauth2/v3/userinfo")
            {
                exchange.Json(new JObject
                {
                    ["sub"] = profile.Id,
                    ["name"] = (profile.FirstName + " " + profile.LastName).Trim(),
                    ["given_name"] = profile.FirstName,
                    ["family_name"] = profile.LastName,
                    ["email"] = profile.Email,
                    ["email_verified"] = profile.Email != null
                });
                return;
            }
            if (path == "plus/v1/people/me")
            {
                exchange.Json(new JObject
                {
                    ["id"] = profile.Id,
                    ["birthday"] = profile.Birthday.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                    ["name"] = new JObject { ["givenName"] = profile.FirstName, ["familyName"] = profile.LastName },
                    ["emails"] = new JArray(new JObject { ["value"] = profile.Email ?? "", ["type"] = "account" })
                });
                return;
            }
            exchange.Json(new JObject { ["error"] = "not_found" }, 404);
        }

        public void Instagram(Exchange exchange, string path)
        {
            var profile = Profile(exchange.Q("access_token"));
            if (profile == null)
            {
                exchange.Json(new JObject { ["meta"] = new JObject { ["code"] = 400, ["error_type"] = "OAuthAccessTokenException", ["error_message"] = "The access_token provided is invalid." } }, 400);
                return;
            }
            var parts = path.Split('/');
            if (parts.Length == 4 && parts[0] == "v1" && parts[1] == "users" && parts[3] == "relationship")
            {
                var follows = IsMember("ig", profile.Id, parts[2]);
                exchange.Json(new JObject
                {
                    ["meta"] = new JObject { ["code"] = 200 },
                    ["data"] = new JObject { ["outgoing_status"] = follows ? "follows" : "none", ["target_user_is_private"] = false, ["incoming_status"] = "none" }
                });
                return;
            }
            exchange.Json(new JObject { ["meta"] = new JObject { ["code"] = 404, ["error_message"] = "This endpoint does not exist" } }, 404);
        }

        public void Odnoklassniki(Exchange exchange, string path)
        {
            var profile = Profile(exchange.Q("access_token"));
            if (profile == null)
            {
                exchange.Json(new JObject { ["error_code"] = 102, ["error_msg"] = "PARAM_SESSION_EXPIRED : Session expired" });
                return;
            }
            // Every path gets the user's profile, and neither application_key nor sig is checked.
            // Odnoklassniki's REST API requires both and answers according to the method called.
            exchange.Json(new JObject
            {
                ["uid"] = profile.Id,
                ["first_name"] = profile.FirstName,
                ["last_name"] = profile.LastName,
                ["birthday"] = profile.Birthday.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                ["email"] = profile.Email
            });
        }
    }
}
