// Stand-in of Java.Text date formats: Java patterns parsed with the host's date parser.
namespace Java.Text
{
    public class ParseException : Java.Lang.Exception
    {
        public ParseException(string detailMessage, int errorOffset) : base(detailMessage) { ErrorOffset = errorOffset; }
        public int ErrorOffset { get; }
    }

    public abstract class Format : Java.Lang.Object
    {
    }

    public abstract class DateFormat : Format
    {
        public abstract Java.Util.Date Parse(string source);
    }

    public class SimpleDateFormat : DateFormat
    {
        readonly string pattern;

        public SimpleDateFormat(string pattern)
        {
            this.pattern = pattern;
        }

        // Java letters that differ from .NET custom format letters.
        string NetPattern => pattern.Replace("a", "tt").Replace("S", "f").Replace("E", "ddd").Replace("'", "\\'").Replace("\\'\\'", "'");

        public override Java.Util.Date Parse(string source)
        {
            if (source != null && System.DateTime.TryParseExact(source.Trim(), NetPattern, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AllowWhiteSpaces, out var value))
                return new Java.Util.Date(value);
            throw new ParseException("Unparseable date: \"" + source + "\"", 0);
        }
    }
}
