// Stand-in plumbing: one HTTP request to the replacement servers and the answer written to it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public class Exchange
    {
        public string Method { get; set; }

        /// <summary>
        /// Path without the query, unescaped ("/lp/sync").
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// The raw query without '?', as the client wrote it.
        /// </summary>
        public string Query { get; set; }

        public NameValueCollection Headers { get; set; }
        public byte[] Body { get; set; }

        public int Status { get; set; }
        public string ContentType { get; set; }
        public byte[] ResponseBody { get; set; }
        public Dictionary<string, string> ResponseHeaders { get; private set; }

        private List<KeyValuePair<string, string>> _queryValues;

        public Exchange()
        {
            Headers = new NameValueCollection();
            Body = new byte[0];
            Query = "";
            Status = 200;
            ContentType = "text/plain; charset=utf-8";
            ResponseBody = new byte[0];
            ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        public string BodyText
        {
            get { return Encoding.UTF8.GetString(Body ?? new byte[0]); }
        }

        public string Header(string name)
        {
            return Headers[name];
        }

        /// <summary>
        /// Path segments ("/pps/API/1.0/x" -> pps, API, 1.0, x).
        /// </summary>
        public string[] Segments
        {
            get { return (Path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries); }
        }

        /// <summary>
        /// Query values, split on '&amp;' and '=' and unescaped leniently ('+' is a space only in form bodies).
        /// </summary>
        public List<KeyValuePair<string, string>> QueryValues
        {
            get
            {
                if (_queryValues == null)
                {
                    _queryValues = ParsePairs(Query, false);
                }
                return _queryValues;
            }
        }

        public string Q(string name)
        {
            foreach (var pair in QueryValues)
            {
                if (string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// The query, or an url-encoded form body when the query is empty, as pairs.
        /// </summary>
        public List<KeyValuePair<string, string>> FormValues()
        {
            var text = BodyText;
            return string.IsNullOrWhiteSpace(text) ? QueryValues : ParsePairs(text, true);
        }

        public static List<KeyValuePair<string, string>> ParsePairs(string text, bool plusIsSpace)
        {
            var result = new List<KeyValuePair<string, string>>();
            if (string.IsNullOrEmpty(text))
            {
                return result;
            }
            foreach (var part in text.TrimStart('?').Split('&'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                var eq = part.IndexOf('=');
                var key = eq < 0 ? part : part.Substring(0, eq);
                var value = eq < 0 ? "" : part.Substring(eq + 1);
                result.Add(new KeyValuePair<string, string>(Unescape(key, plusIsSpace), Unescape(value, plusIsSpace)));
            }
            return result;
        }

        public static string Unescape(string text, bool plusIsSpace)
        {
            if (plusIsSpace)
            {
                text = text.Replace('+', ' ');
            }
            try
            {
                return Uri.UnescapeDataString(text);
            }
            catch (Exception)
            {
                return text;
            }
        }

        public static string Get(List<KeyValuePair<string, string>> pairs, string name)
        {
            foreach (var pair in pairs)
            {
                if (string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// A decimal written in any culture the client may use ("12.50" or "12,50").
        /// </summary>
        public static decimal ParseAmount(string text)
        {
            decimal value;
            if (string.IsNullOrWhiteSpace(text))
            {
                return 0;
            }
            text = text.Trim().Replace(" ", "").Replace(",", ".");
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public void Text(string text, string contentType = "text/plain; charset=utf-8", int status = 200)
        {
            Status = status;
            ContentType = contentType;
            ResponseBody = Encoding.UTF8.GetBytes(text ?? "");
        }

        public void Html(string html, int status = 200)
        {
            Text(html, "text/html; charset=utf-8", status);
        }

        public void Json(JToken json, int status = 200)
        {
            Text(json.ToString(Formatting.None), "application/json; charset=utf-8", status);
        }

        public void Xml(string xml, int status = 200)
        {
            Text(xml, "text/xml; charset=utf-8", status);
        }

        public void Bytes(byte[] bytes, string contentType, int status = 200)
        {
            Status = status;
            ContentType = contentType;
            ResponseBody = bytes ?? new byte[0];
        }

        public void Redirect(string location, int status = 302)
        {
            Status = status;
            ResponseHeaders["Location"] = location;
            Html("<html><body>Moved: <a href=\"" + WebUtility.HtmlEncode(location) + "\">" + WebUtility.HtmlEncode(location) + "</a></body></html>", status);
        }

        public void NotFound()
        {
            Text("Not found: " + Path, "text/plain; charset=utf-8", 404);
        }

        public static Exchange FromListener(HttpListenerContext context)
        {
            var request = context.Request;
            var raw = request.RawUrl ?? "/";
            var q = raw.IndexOf('?');
            var exchange = new Exchange
            {
                Method = request.HttpMethod,
                Path = Exchange.Unescape(q < 0 ? raw : raw.Substring(0, q), false),
                Query = q < 0 ? "" : raw.Substring(q + 1),
                Headers = request.Headers
            };
            using (var memory = new System.IO.MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                exchange.Body = memory.ToArray();
            }
            return exchange;
        }

        public void WriteTo(HttpListenerResponse response)
        {
            response.StatusCode = Status;
            response.ContentType = ContentType;
            foreach (var header in ResponseHeaders.Where(h => !string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)))
            {
                if (string.Equals(header.Key, "Location", StringComparison.OrdinalIgnoreCase))
                {
                    response.RedirectLocation = header.Value;
                }
                else
                {
                    response.AddHeader(header.Key, header.Value);
                }
            }
            response.ContentLength64 = ResponseBody.Length;
            response.OutputStream.Write(ResponseBody, 0, ResponseBody.Length);
            response.OutputStream.Close();
        }
    }
}
