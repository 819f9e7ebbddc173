// Stand-in of the Java.Util types the app uses: calendar, date, time zone and enumerations over the host clock.
namespace Java.Util
{
    public interface IEnumeration : Android.Runtime.IJavaObject
    {
        bool HasMoreElements { get; }
        Java.Lang.Object NextElement();
        System.Collections.IEnumerable GetEnumerator();
    }

    internal sealed class ListEnumeration : Java.Lang.Object, IEnumeration
    {
        readonly System.Collections.Generic.List<Java.Lang.Object> items;
        int next;

        public ListEnumeration(System.Collections.Generic.IEnumerable<Java.Lang.Object> items)
        {
            this.items = new System.Collections.Generic.List<Java.Lang.Object>(items);
        }

        public bool HasMoreElements => next < items.Count;
        /// <summary>
        /// Past the end this throws ArgumentOutOfRangeException, unlike Java, which throws
        /// NoSuchElementException.
        /// </summary>
        public Java.Lang.Object NextElement() => items[next++];

        public System.Collections.IEnumerable GetEnumerator()
        {
            while (HasMoreElements)
                yield return NextElement();
        }
    }

    public class Date : Java.Lang.Object
    {
        internal System.DateTime Value;

        internal Date(System.DateTime value) { Value = value; }

        /// <summary>
        /// Unlike Java's Date.toString, this format leaves out the time zone.
        /// </summary>
        public override string ToString() => Value.ToString("ddd MMM dd HH:mm:ss yyyy", System.Globalization.CultureInfo.InvariantCulture);
    }

    public enum CalendarField
    {
        Year = 1,
        Month = 2,
        Date = 5,
        DayOfMonth = 5,
        HourOfDay = 11,
        Minute = 12,
    }

    public abstract class Calendar : Java.Lang.Object
    {
        internal System.DateTime Value = System.DateTime.Now;

        public static Calendar Instance => new GregorianCalendar();

        public Date Time
        {
            get => new Date(Value);
            set => Value = value.Value;
        }

        public int Get(CalendarField field)
        {
            switch (field)
            {
                case CalendarField.Year: return Value.Year;
                case CalendarField.Month: return Value.Month - 1;
                case CalendarField.DayOfMonth: return Value.Day;
                case CalendarField.HourOfDay: return Value.Hour;
                case CalendarField.Minute: return Value.Minute;
                default: throw new Java.Lang.IllegalArgumentException("field " + field);
            }
        }
    }

    internal sealed class GregorianCalendar : Calendar
    {
    }

    public abstract class TimeZone : Java.Lang.Object
    {
        public static TimeZone Default => new LocalTimeZone();

        public abstract int GetOffset(long date);

        sealed class LocalTimeZone : TimeZone
        {
            public override int GetOffset(long date) => (int)System.TimeZoneInfo.Local.GetUtcOffset(System.DateTimeOffset.FromUnixTimeMilliseconds(date)).TotalMilliseconds;
        }
    }
}
