// Stand-in of Android.Webkit (WebView, WebViewClient, WebSettings, cookies): pages fetched by HTTP, links and forms can be followed; the app's javascript: URLs run (Jint) against the page shown (AngleSharp), the page's own scripts do not.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    public enum CacheModes
    {
        Default = -1,
        Normal = 0,
        CacheElseNetwork = 1,
        NoCache = 2,
        CacheOnly = 3
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    public abstract class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public CacheModes CacheMode { get; set; } = CacheModes.Default;
        internal bool AppCacheEnabled { get; private set; }
        public void SetAppCacheEnabled(bool flag) { AppCacheEnabled = flag; }
    }

    sealed class WebViewSettings : WebSettings
    {
    }

    public class WebViewClient : Java.Lang.Object
    {
        public WebViewClient() { }

        /// <summary>Default: the web view loads the URL itself.</summary>
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) { return false; }

        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }

        public virtual void OnPageFinished(WebView view, string url) { }
    }

    public sealed class CookieManager : Java.Lang.Object
    {
        CookieManager() { }

        internal static readonly CookieContainer Cookies = new CookieContainer();

        public static CookieManager Instance { get; } = new CookieManager();

        /// <summary>Cookies live in memory for the process: nothing to write.</summary>
        public void Flush() { }
    }

    public sealed class CookieSyncManager : Java.Lang.Object
    {
        CookieSyncManager() { }

        public static CookieSyncManager Instance { get; } = new CookieSyncManager();

        /// <summary>
        /// Sync is empty here, while on Android it writes the cookie store to persistent storage;
        /// this stub's cookies live only in CookieManager's in-memory container.
        /// </summary>
        public void Sync() { }
    }

    public class WebView : Android.Widget.AbsoluteLayout
    {
        WebViewClient _client = new WebViewClient();
        int _load;
        string _html = "";
        List<PageItem> _items = new List<PageItem>();

        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public WebView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected WebView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public WebSettings Settings { get; } = new WebViewSettings();

        public string Url { get; private set; }

        public string OriginalUrl { get; private set; }

        public string Title { get; private set; }

        public void SetWebViewClient(WebViewClient client)
        {
            _client = client ?? new WebViewClient();
        }

        /// <summary>
        /// ClearCache does nothing in this stub, whose fetches keep no cache; Android's ClearCache
        /// empties the WebView's resource cache, and also its disk files when includeDiskFiles is
        /// true.
        /// </summary>
        public void ClearCache(bool includeDiskFiles) { }

        /// <summary>Kept by name; the app's javascript: URLs reach them (RunScript).</summary>
        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName)
        {
            JavascriptInterfaces[interfaceName] = obj;
        }

        internal readonly Dictionary<string, Java.Lang.Object> JavascriptInterfaces = new Dictionary<string, Java.Lang.Object>();

        public void LoadUrl(string url)
        {
            if (url != null && url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
            {
                // As on a phone, %-escapes are decoded (the app escapes % in what it puts in a script).
                var script = Uri.UnescapeDataString(url.Substring("javascript:".Length));
                Android.Runtime.DeviceHost.Post(() => RunScript(script));
                return;
            }
            Load(url, null, false);
        }

        /// <summary>As a phone: the methods marked [JavascriptInterface] answer under their exported names.</summary>
        static readonly Jint.Runtime.Interop.TypeResolver ScriptTypes = new Jint.Runtime.Interop.TypeResolver
        {
            MemberNameComparer = StringComparer.OrdinalIgnoreCase,
            MemberNameCreator = member => new[] { member.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name ?? member.Name },
            MemberFilter = member => !typeof(Java.Lang.Object).IsAssignableFrom(member.DeclaringType) || member.IsDefined(typeof(JavascriptInterfaceAttribute))
        };

        /// <summary>Runs a script against the page shown (its document), with the javascript interfaces as globals; a failing script does nothing, as on a phone.</summary>
        void RunScript(string script)
        {
            var engine = new Jint.Engine(options => options.Interop.TypeResolver = ScriptTypes);
            engine.SetValue("window", engine.Global);
            // Each script gets a new engine and a fresh parse of the last HTML shown. Changes a
            // javascript: URL makes to document or to globals are gone for the next one and never
            // alter the page described; on a phone such scripts act on the live page.
            engine.SetValue("document", new AngleSharp.Html.Parser.HtmlParser().ParseDocument(_html));
            foreach (var pair in JavascriptInterfaces)
                engine.SetValue(pair.Key, pair.Value);
            try
            {
                engine.Execute(script);
            }
            catch (Exception e)
            {
                Log.Warn("WebView", "script failed: " + e.Message);
            }
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            int load = ++_load;
            var url = string.IsNullOrEmpty(baseUrl) ? "about:blank" : baseUrl;
            Android.Runtime.DeviceHost.Post(() =>
            {
                if (load != _load)
                    return;
                Url = url;
                OriginalUrl = url;
                Title = null;
                _client.OnPageStarted(this, url, null);
                if (load != _load)
                    return;
                // mimeType, encoding and historyUrl are ignored, and data is always handled as
                // HTML, whereas Android renders it by the given MIME type and records historyUrl
                // in the history.
                ShowPage(url, data ?? "");
                _client.OnPageFinished(this, url);
            });
        }

        /// <summary>A navigation started by the page (a link, a form, a redirect): the client may take it over.</summary>
        internal void Navigate(string url, HttpContent body = null)
        {
            Load(url, body, true);
        }

        void Load(string url, HttpContent body, bool fromPage)
        {
            int load = ++_load;
            Android.Runtime.DeviceHost.Post(() =>
            {
                if (load != _load)
                    return;
                if (fromPage && _client.ShouldOverrideUrlLoading(this, url))
                    return;
                OriginalUrl = url;
                Fetch(load, url, body);
            });
        }

        void Fetch(int load, string url, HttpContent body)
        {
            Url = url;
            Title = null;
            _client.OnPageStarted(this, url, null);
            if (load != _load)
                return;
            Task.Run(async () =>
            {
                Uri redirect = null;
                string html;
                string error = null;
                try
                {
                    var target = FetchableUrl(url);
                    var request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, target) { Content = body };
                    var response = await Http.SendAsync(request).ConfigureAwait(false);
                    html = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    int status = (int)response.StatusCode;
                    if (status >= 300 && status < 400 && response.Headers.Location != null)
                        redirect = response.Headers.Location.IsAbsoluteUri ? response.Headers.Location : new Uri(new Uri(target), response.Headers.Location);
                }
                catch (Exception e)
                {
                    // A failed fetch only shows this page and logs a warning; the client gets
                    // OnPageFinished but no error callback like Android's onReceivedError.
                    html = "<html><head><title>Webpage not available</title></head><body>" + WebUtility.HtmlEncode(url) + ": " + WebUtility.HtmlEncode(e.Message) + "</body></html>";
                    error = e.Message;
                }
                Android.Runtime.DeviceHost.Post(() =>
                {
                    if (load != _load)
                        return;
                    if (redirect != null)
                    {
                        var next = VisibleUrl(redirect.ToString());
                        if (_client.ShouldOverrideUrlLoading(this, next))
                            return;
                        // The redirect target is always fetched with GET and no body, even after a
                        // 307 or 308 answer to a POST, where a browser repeats the POST.
                        Fetch(load, next, null);
                        return;
                    }
                    if (error != null)
                        Log.Warn("WebView", "cannot load " + url + ": " + error);
                    ShowPage(url, html);
                    _client.OnPageFinished(this, url);
                });
            });
        }

        static readonly HttpClient Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = true, CookieContainer = CookieManager.Cookies })
        {
            Timeout = TimeSpan.FromSeconds(30)
        };

        static string ServerUrl { get { return (Environment.GetEnvironmentVariable("FENLENEX_SERVER_URL") ?? "http://127.0.0.1:5080").TrimEnd('/'); } }
        internal static string OutsideBase { get { var o = Environment.GetEnvironmentVariable("FENLENEX_OUTSIDE_URL"); return string.IsNullOrEmpty(o) ? null : o.TrimEnd('/'); } }

        /// <summary>Where a page is really fetched: with FENLENEX_OUTSIDE_URL set, an outside https://host/path?q goes to {outside}/host/path?q.</summary>
        static string FetchableUrl(string url)
        {
            var outside = OutsideBase;
            Uri u;
            if (outside == null || !Uri.TryCreate(url, UriKind.Absolute, out u) || (u.Scheme != "http" && u.Scheme != "https"))
                return url;
            if (u.IsLoopback || url.StartsWith(outside, StringComparison.OrdinalIgnoreCase) || url.StartsWith(ServerUrl, StringComparison.OrdinalIgnoreCase))
                return url;
            return outside + "/" + u.Host + u.PathAndQuery + u.Fragment;
        }

        /// <summary>The address the app sees for a fetched one (the inverse of FetchableUrl).</summary>
        static string VisibleUrl(string fetched)
        {
            var outside = OutsideBase;
            if (outside == null || !fetched.StartsWith(outside + "/", StringComparison.OrdinalIgnoreCase))
                return fetched;
            return "https://" + fetched.Substring(outside.Length + 1);
        }

        // ---- the page shown ----

        abstract class PageItem
        {
            public string Text;
        }

        sealed class Link : PageItem
        {
            public string Href;
        }

        sealed class Form : PageItem
        {
            public string Action;
            public bool Post;
            public List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();
        }

        static readonly Regex TitleRx = new Regex(@"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex LinkRx = new Regex(@"<a\s[^>]*?href\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))[^>]*>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex FormRx = new Regex(@"<form\b([^>]*)>(.*?)</form>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex InputRx = new Regex(@"<(input|button|select|textarea)\b([^>]*)>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex AttrRx = new Regex(@"([a-zA-Z_:-]+)\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.Singleline);
        static readonly Regex TagRx = new Regex(@"<[^>]*>", RegexOptions.Singleline);

        static Dictionary<string, string> Attrs(string s)
        {
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match m in AttrRx.Matches(s))
                d[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value);
            return d;
        }

        static string PlainText(string html)
        {
            return Regex.Replace(WebUtility.HtmlDecode(TagRx.Replace(html, " ")), @"\s+", " ").Trim();
        }

        static string Resolve(string pageUrl, string href)
        {
            Uri b, r;
            // "/path" parses as an absolute file: URI on Unix; only a written scheme makes a link absolute.
            if (Uri.TryCreate(href, UriKind.Absolute, out r) && (r.Scheme != Uri.UriSchemeFile || href.StartsWith("file:", StringComparison.OrdinalIgnoreCase)))
                return href.Contains("://") ? r.ToString() : href;
            if (Uri.TryCreate(pageUrl, UriKind.Absolute, out b) && Uri.TryCreate(b, href, out r))
                return r.ToString();
            return href;
        }

        void ShowPage(string url, string html)
        {
            _html = html;
            var t = TitleRx.Match(html);
            Title = t.Success ? WebUtility.HtmlDecode(t.Groups[1].Value).Trim() : url;
            var items = new List<PageItem>();
            foreach (Match m in LinkRx.Matches(html))
            {
                var href = WebUtility.HtmlDecode(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value);
                items.Add(new Link { Href = Resolve(url, href), Text = PlainText(m.Groups[4].Value) });
            }
            foreach (Match m in FormRx.Matches(html))
            {
                var formAttrs = Attrs(m.Groups[1].Value);
                string action;
                formAttrs.TryGetValue("action", out action);
                string method;
                formAttrs.TryGetValue("method", out method);
                var form = new Form { Action = Resolve(url, string.IsNullOrEmpty(action) ? url : action), Post = string.Equals(method, "post", StringComparison.OrdinalIgnoreCase) };
                foreach (Match input in InputRx.Matches(m.Groups[2].Value))
                {
                    var inputAttrs = Attrs(input.Groups[2].Value);
                    string name, value, type;
                    inputAttrs.TryGetValue("name", out name);
                    inputAttrs.TryGetValue("value", out value);
                    inputAttrs.TryGetValue("type", out type);
                    var tag = input.Groups[1].Value.ToLowerInvariant();
                    if ((tag == "button" || type == "submit") && form.Text == null)
                        form.Text = value ?? tag;
                    if (string.IsNullOrEmpty(name) || type == "submit" || tag == "button")
                        continue;
                    if ((type == "checkbox" || type == "radio") && !inputAttrs.ContainsKey("checked"))
                        continue;
                    // Values come only from value attributes, unlike a browser's form submission.
                    // A select sends its own tag's value attribute, not the selected option's, and
                    // a textarea does not send its content. A checked box without a value sends an
                    // empty string where a browser sends on. Disabled fields are still sent, while
                    // the pressed submit button's name is not.
                    form.Fields.Add(new KeyValuePair<string, string>(name, value ?? ""));
                }
                form.Text = form.Text ?? "submit";
                items.Add(form);
            }
            _items = items;
        }

        protected internal override string DescribeState()
        {
            if (Url == null)
                return null;
            return "url=" + ViewDriver.Quote(Url) + (Title == null ? "" : " title=" + ViewDriver.Quote(Title));
        }

        protected internal override void DescribeItems(List<string> lines, int depth)
        {
            var indent = new string(' ', depth * 2);
            var text = PlainText(Regex.Replace(_html, @"<(script|style|head)\b.*?</\1>", " ", RegexOptions.IgnoreCase | RegexOptions.Singleline));
            if (text.Length > 0)
                lines.Add(indent + "| " + (text.Length > 300 ? text.Substring(0, 300) + "…" : text));
            for (int i = 0; i < _items.Count; i++)
            {
                var link = _items[i] as Link;
                if (link != null)
                    lines.Add(indent + "[" + i + "] link " + ViewDriver.Quote(link.Text) + " -> " + link.Href);
                else
                {
                    var form = (Form)_items[i];
                    lines.Add(indent + "[" + i + "] form " + ViewDriver.Quote(form.Text) + " -> " + (form.Post ? "POST " : "GET ") + form.Action);
                }
            }
        }

        /// <summary>Follows link n or submits form n of the page.</summary>
        protected internal override bool PickItem(int position)
        {
            if (position < 0 || position >= _items.Count)
                return false;
            var link = _items[position] as Link;
            if (link != null)
            {
                Navigate(link.Href);
                return true;
            }
            var form = (Form)_items[position];
            var query = string.Join("&", form.Fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)));
            if (form.Post)
                Navigate(form.Action, new StringContent(query, Encoding.UTF8, "application/x-www-form-urlencoded"));
            else
                Navigate(form.Action.Split('?')[0] + (query.Length > 0 ? "?" + query : ""));
            return true;
        }
    }
}
