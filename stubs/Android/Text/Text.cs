// Stand-in of Android.Text (Html, spans, editables, input types, text-change events): styled text kept as plain text plus its spans.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        ClassDatetime = 4,
        TextVariationUri = 16,
        TextVariationEmailAddress = 32,
        TextVariationPersonName = 96,
        TextVariationPassword = 128,
        TextVariationVisiblePassword = 144,
        NumberFlagDecimal = 8192,
        TextFlagCapCharacters = 4096,
        TextFlagCapWords = 8192,
        TextFlagCapSentences = 16384,
        TextFlagMultiLine = 131072,
        NumberVariationPassword = 16,
        DatetimeVariationDate = 16,
        DatetimeVariationTime = 32
    }

    [Flags]
    public enum SpanTypes
    {
        Composing = 256,
        InclusiveExclusive = 17,
        InclusiveInclusive = 18,
        ExclusiveExclusive = 33,
        ExclusiveInclusive = 34
    }

    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    public interface IEditable : ISpanned
    {
        IEditable Append(Java.Lang.ICharSequence text);
    }

    public static class IEditableExtensions
    {
        public static IEditable Append(this IEditable self, string text)
        {
            return self.Append(new Java.Lang.String(text));
        }
    }

    /// <summary>Text with spans (start, end, span object), the base of the styled strings here.</summary>
    public abstract class SpannableStringInternal : Java.Lang.Object, ISpanned
    {
        internal readonly StringBuilder Chars;
        internal readonly List<Span> Spans = new List<Span>();

        internal sealed class Span
        {
            public Java.Lang.Object What;
            public int Start;
            public int End;
        }

        protected SpannableStringInternal(string text) { Chars = new StringBuilder(text ?? ""); }

        public int Length() { return Chars.Length; }
        public char CharAt(int index) { return Chars[index]; }
        public override string ToString() { return Chars.ToString(); }

        /// <summary>
        /// The flags are ignored and start and end are not checked against the length, unlike
        /// Android, which throws for a span reaching past the text and uses the flags to decide
        /// whether the span grows when text is inserted at its edges.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            Spans.RemoveAll(s => s.What == what);
            Spans.Add(new Span { What = what, Start = start, End = end });
        }

    }

    public class SpannableString : SpannableStringInternal
    {
        public SpannableString(string source) : base(source) { }
    }

    internal class SpannableStringBuilder : SpannableStringInternal, IEditable
    {
        public SpannableStringBuilder() : base("") { }
        public SpannableStringBuilder(string text) : base(text) { }

        public IEditable Append(Java.Lang.ICharSequence text)
        {
            int at = Chars.Length;
            Chars.Append(text == null ? "null" : text.ToString());
            var spanned = text as SpannableStringInternal;
            if (spanned != null)
                foreach (var s in spanned.Spans)
                    Spans.Add(new Span { What = s.What, Start = s.Start + at, End = s.End + at });
            return this;
        }
    }

    public class Html : Java.Lang.Object
    {
        public interface ITagHandler : Android.Runtime.IJavaObject
        {
            void HandleTag(bool opening, string tag, IEditable output, Org.Xml.Sax.IXMLReader xmlReader);
        }

        public interface IImageGetter : Android.Runtime.IJavaObject
        {
        }

        static readonly Regex Token = new Regex(@"<!--.*?-->|<(/?)([a-zA-Z][a-zA-Z0-9]*)([^>]*)>|([^<]+)|<", RegexOptions.Singleline);
        static readonly Regex Href = new Regex(@"href\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);

        /// <summary>HTML to text the way a TextView shows it: paragraphs and &lt;br&gt; as line breaks, links as URLSpans.</summary>
        public static ISpanned FromHtml(string source)
        {
            return FromHtml(source, null, null);
        }

        /// <summary>As FromHtml(string); tags it does not know go to the tag handler. Images are not shown.</summary>
        public static ISpanned FromHtml(string source, IImageGetter imageGetter, ITagHandler tagHandler)
        {
            var output = new SpannableStringBuilder();
            var openLinks = new Stack<KeyValuePair<int, string>>();
            bool skip = false;
            foreach (Match m in Token.Matches(source ?? ""))
            {
                if (m.Groups[4].Success)
                {
                    if (!skip)
                        output.Chars.Append(WebUtility.HtmlDecode(Regex.Replace(m.Groups[4].Value, @"\s+", " ")));
                    continue;
                }
                if (!m.Groups[2].Success)
                    continue;
                bool closing = m.Groups[1].Value == "/";
                var tag = m.Groups[2].Value.ToLowerInvariant();
                switch (tag)
                {
                    case "br":
                        output.Chars.Append('\n');
                        break;
                    case "p":
                    case "div":
                    // Headings only break the line here, where Android also makes their text bold
                    // and larger.
                    case "h1":
                    case "h2":
                    case "h3":
                    case "h4":
                    case "h5":
                    case "h6":
                    case "ul":
                        if (output.Chars.Length > 0 && output.Chars[output.Chars.Length - 1] != '\n')
                            output.Chars.Append('\n');
                        if (closing && tag == "p")
                            output.Chars.Append('\n');
                        break;
                    case "li":
                        if (!closing)
                        {
                            if (output.Chars.Length > 0 && output.Chars[output.Chars.Length - 1] != '\n')
                                output.Chars.Append('\n');
                            // List items get a literal bullet and space in the text, unlike
                            // Android, whose HTML parser marks them with a BulletSpan instead.
                            output.Chars.Append("• ");
                        }
                        break;
                    case "style":
                    case "script":
                    case "head":
                        skip = !closing;
                        break;
                    case "a":
                        if (!closing)
                        {
                            var h = Href.Match(m.Groups[3].Value);
                            var url = h.Success ? WebUtility.HtmlDecode(h.Groups[1].Success ? h.Groups[1].Value : h.Groups[2].Success ? h.Groups[2].Value : h.Groups[3].Value) : null;
                            openLinks.Push(new KeyValuePair<int, string>(output.Chars.Length, url));
                        }
                        else if (openLinks.Count > 0)
                        {
                            var open = openLinks.Pop();
                            if (open.Value != null)
                                output.SetSpan(new Android.Text.Style.URLSpan(open.Value), open.Key, output.Chars.Length, SpanTypes.ExclusiveExclusive);
                        }
                        break;
                    // These tags add no styling span here, unlike Android, which gives them spans
                    // such as StyleSpan, UnderlineSpan, RelativeSizeSpan or QuoteSpan; an img adds
                    // nothing either, where Android inserts an image span built from the image
                    // getter.
                    case "b":
                    case "strong":
                    case "i":
                    case "em":
                    case "u":
                    case "font":
                    case "span":
                    case "big":
                    case "small":
                    case "sub":
                    case "sup":
                    case "tt":
                    case "blockquote":
                    case "img":
                    case "html":
                    case "body":
                        break;
                    default:
                        if (tagHandler != null)
                            tagHandler.HandleTag(!closing, tag, output, null);
                        break;
                }
            }
            // Trailing line breaks of the last block are dropped, as the platform does.
            while (output.Chars.Length > 0 && output.Chars[output.Chars.Length - 1] == '\n')
                output.Chars.Length--;
            return output;
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }
}
