/*
 * Builds an HTML document around a fragment, with each method rewriting the stored text and
 * returning the same helper so calls chain. Calling ColoredHtmlLinks before WrapHtmlTag gives a
 * doctype, then an html element holding a head with a link color style and a body with the
 * original text.
 */
using Android.Graphics;

namespace Utils.WebHelpers
{
    /// <summary>
    /// Class processing HTML text by adding styles for color and removing unnecessary information
    /// </summary>
    public class HtmlHelper
    {
        private string _html;

        public HtmlHelper(string sourceHtml)
        {
            _html = sourceHtml;
        }

        public string Html { get { return _html; } }

        public HtmlHelper ColoredHtmlLinks(Color textColor, string bodyAttributes = "")
        {
            string rgbaColor = GetRgbaColor(textColor);
            // Doubled braces are literal braces in the format string, so the style reads a {color:
            // rgba(...);}.
            _html = string.Format("<head><style>a {{color: {0};}}</style></head><body>{1}</body>", rgbaColor, _html) ;
            return this;
        }

        public HtmlHelper WrapHtmlTag()
        {
            _html = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01//EN\"\n\"http://www.w3.org/TR/html4/strict.dtd\"><html>" + _html + "</html>";
            return this;
        }

        public static string GetRgbaColor(Color textColor)
        {
            // All four channels are written as values from 0 to 255, alpha included, so opaque red
            // gives rgba(255,0,0,255).
            return string.Format("rgba({0},{1},{2},{3})", textColor.R, textColor.G, textColor.B, textColor.A);
        }
    }
}
