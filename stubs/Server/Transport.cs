// Stand-in plumbing: the partner servers' body encoding (the app's Crypto and Gzip) and XML helpers for their replies.
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.Utils;

namespace Server
{
    public static class Transport
    {
        /// <summary>
        /// The request text: a gzip body is unpacked, a body that is not XML or JSON is taken as the
        /// app's encrypted text.
        /// </summary>
        public static string ReadBody(Exchange exchange, out bool encrypted)
        {
            var bytes = exchange.Body ?? new byte[0];
            if (Gzip.IsGzipped(bytes))
            {
                bytes = Gzip.Decompress(bytes);
            }
            var text = Encoding.UTF8.GetString(bytes).Trim().TrimStart('\uFEFF');
            encrypted = false;
            if (text.Length == 0 || text.StartsWith("<") || text.StartsWith("{") || text.StartsWith("["))
            {
                return text;
            }
            encrypted = true;
            return Crypto.LpDecryptString(text);
        }

        /// <summary>
        /// Answers in the encoding the request came in; a large encrypted answer is gzipped when the
        /// client accepts it (the app unpacks any body that starts like gzip).
        /// </summary>
        public static void Reply(Exchange exchange, string text, bool encrypted, string plainContentType = "application/xml; charset=utf-8")
        {
            if (!encrypted)
            {
                exchange.Text(text, plainContentType);
                return;
            }
            var bytes = Encoding.ASCII.GetBytes(Crypto.LpEncryptString(text));
            var acceptEncoding = exchange.Header("Accept-Encoding") ?? "";
            if (bytes.Length > 4096 && acceptEncoding.IndexOf("gzip", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                using (var output = new MemoryStream())
                {
                    using (var gzip = new GZipStream(output, CompressionLevel.Fastest, true))
                    {
                        gzip.Write(bytes, 0, bytes.Length);
                    }
                    bytes = output.ToArray();
                }
            }
            exchange.Bytes(bytes, "application/octet-stream");
        }
    }

    /// <summary>
    /// Building the servers' XML: texts go into CDATA.
    /// </summary>
    public static class X
    {
        public const string ProtocolVersion = "9";

        public static XElement Response(string type, params object[] content)
        {
            return new XElement("response", new XAttribute("type", type), new XAttribute("protocol-version", ProtocolVersion), content);
        }

        public static string Str(object value)
        {
            if (value == null)
            {
                return "";
            }
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            if (value is decimal)
            {
                return ((decimal)value).ToString("0.00", CultureInfo.InvariantCulture);
            }
            if (value is double)
            {
                return ((double)value).ToString("0.0######", CultureInfo.InvariantCulture);
            }
            if (value is float)
            {
                return ((float)value).ToString("0.0####", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static XAttribute A(string name, object value)
        {
            return new XAttribute(name, Str(value));
        }

        /// <summary>
        /// A text element; CDATA unless the text holds '&amp;' (the app rewrites a bare '&amp;' even
        /// inside CDATA, so such a text goes escaped).
        /// </summary>
        public static XElement T(string name, string text, params object[] attributes)
        {
            text = text ?? "";
            object content = text.Contains("&") && !text.Contains("<") ? text : new XCData(text);
            return new XElement(name, attributes, content);
        }

        /// <summary>
        /// A value tag: &lt;name value="v"/&gt;.
        /// </summary>
        public static XElement V(string name, object value)
        {
            return new XElement(name, A("value", value));
        }

        public static string Write(XElement element)
        {
            return element.ToString(SaveOptions.DisableFormatting);
        }

        public static XElement Parse(string text)
        {
            return XDocument.Parse(text).Root;
        }

        public static string Attr(XElement element, string name)
        {
            return element == null ? null : element.GetAttributeValue(name);
        }

        public static string Text(XElement element, string name)
        {
            return element == null ? null : element.GetCData(name);
        }

        public static string Tag(XElement element, string name)
        {
            return element == null ? null : element.GetAttributeValueTag(name);
        }

        public static int Int(string text, int defaultValue = 0)
        {
            int value;
            return int.TryParse((text ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static long Long(string text, long defaultValue = 0)
        {
            long value;
            return long.TryParse((text ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static bool Bool(string text, bool defaultValue = false)
        {
            bool value;
            return bool.TryParse((text ?? "").Trim(), out value) ? value : defaultValue;
        }

        public static decimal Dec(string text)
        {
            return Exchange.ParseAmount(text);
        }

        public static string Money(decimal amount)
        {
            return amount.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public static string Digits(string phone)
        {
            return new string((phone ?? "").Where(char.IsDigit).ToArray());
        }

        /// <summary>
        /// A date answer as the app writes it: d.M.yyyy, with or without zero padding.
        /// </summary>
        public static bool Date(string text, out DateTime date)
        {
            return DateTime.TryParseExact(text ?? "", "d.M.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }
    }
}
