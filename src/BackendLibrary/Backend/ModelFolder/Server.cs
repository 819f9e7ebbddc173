using System;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// A loyalty backend the app can talk to. Every known server lives under the base address of the
    /// FENLENEX_SERVER_URL setting (loyalty server under "/lp").
    /// </summary>
    public class Server
    {
        public const string ServerUrlSettingName = "FENLENEX_SERVER_URL";
        public const string OutsideUrlSettingName = "FENLENEX_OUTSIDE_URL";
        public const string DefaultServerUrl = "http://127.0.0.1:5080";

        private const string LoyaltyPath = "/lp";
        private const string PingPath = "/ping";

        public static readonly Server RELEASE_SERVER = new Server("release", BaseUrl + LoyaltyPath);
        public static readonly Server TEST_SERVER = new Server("test", BaseUrl + LoyaltyPath);
        public static readonly Server ALPHA_TEST_SERVER = new Server("alpha-test", BaseUrl + LoyaltyPath);
        public static readonly Server AUTOTEST_SERVER = new Server("autotest", BaseUrl + LoyaltyPath);
        public static readonly Server DEVELOPMENT_SERVER = new Server("development", BaseUrl + LoyaltyPath);

        private static readonly Server[] KnownServers = { RELEASE_SERVER, TEST_SERVER, ALPHA_TEST_SERVER, AUTOTEST_SERVER, DEVELOPMENT_SERVER };

        public string Name { get; private set; }

        /// <summary>
        /// Base of the POST requests; the request type is appended after a '/'.
        /// </summary>
        public string UrlPost { get; private set; }

        /// <summary>
        /// Address of the GET ping; the ping query is appended to it.
        /// </summary>
        public string UrlGet { get; private set; }

        private Server(string name, string urlPost)
        {
            Name = name;
            UrlPost = urlPost;
            UrlGet = urlPost + PingPath;
        }

        /// <summary>
        /// Base address of the replacement servers, without a trailing '/'.
        /// </summary>
        public static string BaseUrl
        {
            get
            {
                var url = Environment.GetEnvironmentVariable(ServerUrlSettingName);
                if (string.IsNullOrWhiteSpace(url))
                {
                    url = DefaultServerUrl;
                }
                return url.Trim().TrimEnd('/');
            }
        }

        /// <summary>
        /// The known server whose POST or GET address is the given url; another url gets a server of
        /// its own (the url is taken as its POST address, or as its GET address when it ends with the
        /// ping path). An empty url means the release server.
        /// </summary>
        public static Server GetServerByUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return RELEASE_SERVER;
            }
            url = url.Trim().TrimEnd('/');
            foreach (var server in KnownServers)
            {
                if (server.UrlPost == url || server.UrlGet == url)
                {
                    return server;
                }
            }
            if (url.EndsWith(PingPath))
            {
                url = url.Substring(0, url.Length - PingPath.Length);
            }
            return new Server("custom", url);
        }

        /// <summary>
        /// Root of the site the server url belongs to (scheme, host and port; the setting's base
        /// address for the known servers).
        /// </summary>
        public static string GetRoot(string url)
        {
            var baseUrl = BaseUrl;
            if (string.IsNullOrWhiteSpace(url) || url.StartsWith(baseUrl))
            {
                return baseUrl;
            }
            var uri = new Uri(url);
            return uri.GetLeftPart(UriPartial.Authority);
        }

        /// <summary>
        /// Digital-ordering server; callers append "/digitalordering/api/v1/...".
        /// </summary>
        public static string GetDOPhoneServerUrl()
        {
            return BaseUrl + "/do";
        }

        /// <summary>
        /// An outside service's url "https://host/path?q" goes to "{FENLENEX_OUTSIDE_URL}/host/path?q"
        /// when that setting is given; otherwise the url is used as it is.
        /// </summary>
        public static string OutsideUrl(string url)
        {
            var outside = Environment.GetEnvironmentVariable(OutsideUrlSettingName);
            if (string.IsNullOrWhiteSpace(outside) || string.IsNullOrEmpty(url))
            {
                return url;
            }
            var schemeEnd = url.IndexOf("://", StringComparison.Ordinal);
            var rest = schemeEnd >= 0 ? url.Substring(schemeEnd + 3) : url;
            return outside.Trim().TrimEnd('/') + "/" + rest;
        }

        public override string ToString()
        {
            return Name + " (" + UrlPost + ")";
        }
    }
}
