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

        public Date() : this(System.DateTime.Now) { }
        public Date(long milliseconds) : this(System.DateTimeOffset.FromUnixTimeMilliseconds(milliseconds).LocalDateTime) { }
        internal Date(System.DateTime value) { Value = value; }

        public long Time => new System.DateTimeOffset(Value).ToUnixTimeMilliseconds();

        public override string ToString() => Value.ToString("ddd MMM dd HH:mm:ss yyyy", System.Globalization.CultureInfo.InvariantCulture);
    }

    public enum CalendarField
    {
        Era = 0,
        Year = 1,
        Month = 2,
        WeekOfYear = 3,
        Date = 5,
        DayOfMonth = 5,
        DayOfYear = 6,
        DayOfWeek = 7,
        Hour = 10,
        HourOfDay = 11,
        Minute = 12,
        Second = 13,
        Millisecond = 14,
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

        public long TimeInMillis
        {
            get => new System.DateTimeOffset(Value).ToUnixTimeMilliseconds();
            set => Value = System.DateTimeOffset.FromUnixTimeMilliseconds(value).LocalDateTime;
        }

        public int Get(CalendarField field)
        {
            switch (field)
            {
                case CalendarField.Era: return 1;
                case CalendarField.Year: return Value.Year;
                case CalendarField.Month: return Value.Month - 1;
                case CalendarField.WeekOfYear: return System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(Value, System.Globalization.CalendarWeekRule.FirstDay, System.DayOfWeek.Sunday);
                case CalendarField.DayOfMonth: return Value.Day;
                case CalendarField.DayOfYear: return Value.DayOfYear;
                case CalendarField.DayOfWeek: return (int)Value.DayOfWeek + 1;
                case CalendarField.Hour: return Value.Hour % 12;
                case CalendarField.HourOfDay: return Value.Hour;
                case CalendarField.Minute: return Value.Minute;
                case CalendarField.Second: return Value.Second;
                case CalendarField.Millisecond: return Value.Millisecond;
                default: throw new Java.Lang.IllegalArgumentException("field " + field);
            }
        }

        public void Set(int year, int month, int date)
        {
            Value = new System.DateTime(year, 1, 1, Value.Hour, Value.Minute, Value.Second).AddMonths(month).AddDays(date - 1);
        }

        public void Add(CalendarField field, int amount)
        {
            switch (field)
            {
                case CalendarField.Year: Value = Value.AddYears(amount); break;
                case CalendarField.Month: Value = Value.AddMonths(amount); break;
                case CalendarField.DayOfMonth:
                case CalendarField.DayOfYear:
                case CalendarField.DayOfWeek: Value = Value.AddDays(amount); break;
                case CalendarField.Hour:
                case CalendarField.HourOfDay: Value = Value.AddHours(amount); break;
                case CalendarField.Minute: Value = Value.AddMinutes(amount); break;
                case CalendarField.Second: Value = Value.AddSeconds(amount); break;
                case CalendarField.Millisecond: Value = Value.AddMilliseconds(amount); break;
                default: throw new Java.Lang.IllegalArgumentException("field " + field);
            }
        }
    }

    public class GregorianCalendar : Calendar
    {
        public GregorianCalendar() { }
    }

    public abstract class TimeZone : Java.Lang.Object
    {
        public static TimeZone Default => new LocalTimeZone();

        public abstract int RawOffset { get; }
        public abstract string ID { get; }

        sealed class LocalTimeZone : TimeZone
        {
            public override int RawOffset => (int)System.TimeZoneInfo.Local.BaseUtcOffset.TotalMilliseconds;
            public override string ID => System.TimeZoneInfo.Local.Id;
        }
    }
}
