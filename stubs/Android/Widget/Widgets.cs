// Stand-in of Android.Widget ImageView, ProgressBar, RatingBar, DatePicker, TimePicker and Toast: what they show, kept as plain values.
using System;
using System.Globalization;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class ImageView : View
    {
        string _imageNote;
        Drawable _drawable;

        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            var a = attrs as XmlAttributeSet;
            // A src or srcCompat attribute is only kept as text for the state line, and Drawable
            // stays null, unlike Android, which loads the drawable from the layout.
            var src = a == null ? null : a.Android("src") ?? a.App("srcCompat");
            if (src != null)
                _imageNote = src.TrimStart('@');
        }

        protected ImageView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Drawable Drawable { get { return _drawable; } }

        /// <summary>
        /// Android's ScaleType also has FitStart, FitEnd and Matrix, which this stub does not
        /// offer.
        /// </summary>
        public sealed class ScaleType : Java.Lang.Object
        {
            readonly string _name;
            ScaleType(string name) { _name = name; }
            public static ScaleType Center { get; } = new ScaleType("CENTER");
            public static ScaleType CenterCrop { get; } = new ScaleType("CENTER_CROP");
            public static ScaleType CenterInside { get; } = new ScaleType("CENTER_INSIDE");
            public static ScaleType FitCenter { get; } = new ScaleType("FIT_CENTER");
            public static ScaleType FitXy { get; } = new ScaleType("FIT_XY");
            public override string ToString() { return _name; }
        }

        internal ScaleType ImageScaleType { get; private set; } = ScaleType.FitCenter;

        public void SetScaleType(ScaleType scaleType) { ImageScaleType = scaleType; }

        public void SetImageResource(int resId)
        {
            // Drawable gives null after this call, unlike Android, where it gives the drawable
            // loaded from the resource.
            _drawable = null;
            _imageNote = resId == 0 ? null : Android.Content.Res.ResourceTable.Current.KindAndName(resId);
        }

        public void SetImageDrawable(Drawable drawable)
        {
            _drawable = drawable;
            var bitmap = drawable as BitmapDrawable;
            _imageNote = drawable == null ? null : drawable.Note ?? (bitmap != null && bitmap.Bitmap != null ? bitmap.Bitmap.ToString() : drawable.GetType().Name);
        }

        public void SetImageBitmap(Bitmap bm)
        {
            SetImageDrawable(bm == null ? null : new BitmapDrawable(bm));
        }

        internal override int ContentWidth(int available) { return _drawable != null && _drawable.IntrinsicWidth > 0 ? Math.Min(available, _drawable.IntrinsicWidth) : 0; }
        internal override int ContentHeight(int width) { return _drawable != null && _drawable.IntrinsicHeight > 0 ? _drawable.IntrinsicHeight : 0; }

        protected internal override string DescribeState()
        {
            return _imageNote == null ? null : "image=" + _imageNote;
        }
    }

    public class ProgressBar : View
    {
        int _progress;

        public ProgressBar(Context context) : base(context) { Indeterminate = true; }
        public ProgressBar(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }

        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            var a = attrs as XmlAttributeSet;
            var style = a == null ? null : a.GetAttributeValue(null, "style");
            Indeterminate = style == null || !style.Contains("Horizontal");
            if (a == null)
                return;
            var indeterminate = a.Bool("indeterminate");
            if (indeterminate != null)
                Indeterminate = indeterminate.Value;
            Max = a.Int("max") ?? Max;
            Progress = a.Int("progress") ?? 0;
        }

        protected ProgressBar(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public bool Indeterminate { get; set; }

        /// <summary>
        /// Lowering Max leaves a larger progress as it is, so the getter can report more than Max,
        /// unlike Android's setMax, which clamps the progress.
        /// </summary>
        public int Max { get; set; } = 100;

        public int Progress
        {
            get { return Indeterminate ? 0 : _progress; }
            set { _progress = Math.Max(0, Math.Min(value, Max)); }
        }

        protected internal override string DescribeState()
        {
            return Indeterminate ? "(busy)" : "progress=" + _progress + "/" + Max;
        }
    }

    public abstract class AbsSeekBar : ProgressBar
    {
        protected AbsSeekBar(Context context) : base(context) { Indeterminate = false; }
        protected AbsSeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { Indeterminate = false; }
        protected AbsSeekBar(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    /// <summary>Stars from 0 to NumStars in steps of StepSize; the user types the number of stars.</summary>
    public class RatingBar : AbsSeekBar
    {
        float _rating;

        public RatingBar(Context context) : base(context) { }

        public RatingBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var a = attrs as XmlAttributeSet;
            if (a == null)
                return;
            NumStars = a.Int("numStars") ?? NumStars;
            float f;
            var step = a.Text("stepSize");
            if (step != null && float.TryParse(step, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                StepSize = f;
            var rating = a.Text("rating");
            if (rating != null && float.TryParse(rating, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                Rating = f;
        }

        protected RatingBar(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int NumStars { get; set; } = 5;

        public float StepSize { get; set; } = 0.5f;

        public float Rating
        {
            get { return _rating; }
            set
            {
                float v = Math.Max(0, Math.Min(value, NumStars));
                // Math.Round rounds halves to even, so 0.25 at step 0.5 gives 0 here, while
                // Android's RatingBar rounds half up and shows 0.5.
                _rating = StepSize > 0 ? (float)(Math.Round(v / StepSize) * StepSize) : v;
            }
        }

        internal override bool TypeText(string text)
        {
            float f;
            if (!float.TryParse((text ?? "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                return false;
            Rating = f;
            return true;
        }

        protected internal override string DescribeState()
        {
            return "rating=" + Rating.ToString(CultureInfo.InvariantCulture) + "/" + NumStars;
        }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : this(context, null) { }

        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var today = DateTime.Today;
            UpdateDate(today.Year, today.Month - 1, today.Day);
        }

        protected DatePicker(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int Year { get; private set; }

        /// <summary>0-based month, as on the platform.</summary>
        public int Month { get; private set; }

        public int DayOfMonth { get; private set; }

        /// <summary>
        /// The numbers are stored as given, with no check of month or day and no min or max date,
        /// unlike Android's DatePicker, which keeps the date within its range.
        /// </summary>
        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            Year = year;
            Month = month;
            DayOfMonth = dayOfMonth;
        }

        /// <summary>A date typed as yyyy-MM-dd or dd.MM.yyyy.</summary>
        internal override bool TypeText(string text)
        {
            DateTime d;
            if (!DateTime.TryParseExact((text ?? "").Trim(), new[] { "yyyy-MM-dd", "dd.MM.yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return false;
            UpdateDate(d.Year, d.Month - 1, d.Day);
            return true;
        }

        protected internal override string DescribeState()
        {
            return "date=" + Year.ToString("0000") + "-" + (Month + 1).ToString("00") + "-" + DayOfMonth.ToString("00");
        }
    }

    public class TimePicker : FrameLayout
    {
        int _hour;
        int _minute;

        public TimePicker(Context context) : this(context, null) { }

        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var now = DateTime.Now;
            _hour = now.Hour;
            _minute = now.Minute;
        }

        protected TimePicker(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Any hour is stored as given, unlike Android's setHour, which constrains it to 0 to 23;
        /// Minute likewise skips Android's 0 to 59 limit.
        /// </summary>
        public int Hour { get { return _hour; } set { _hour = value; } }

        public int Minute { get { return _minute; } set { _minute = value; } }

        public Java.Lang.Integer CurrentHour
        {
            get { return new Java.Lang.Integer(_hour); }
            set { _hour = value.IntValue(); }
        }

        public Java.Lang.Integer CurrentMinute
        {
            get { return new Java.Lang.Integer(_minute); }
            set { _minute = value.IntValue(); }
        }

        /// <summary>
        /// Starts as false whatever the device uses, while Android starts from the device's 12- or
        /// 24-hour setting.
        /// </summary>
        public bool Is24HourView { get; private set; }

        public void SetIs24HourView(Java.Lang.Boolean is24HourView) { Is24HourView = is24HourView.BooleanValue(); }

        /// <summary>A time typed as HH:mm.</summary>
        internal override bool TypeText(string text)
        {
            DateTime t;
            if (!DateTime.TryParseExact((text ?? "").Trim(), new[] { "H:mm", "HH:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out t))
                return false;
            _hour = t.Hour;
            _minute = t.Minute;
            return true;
        }

        protected internal override string DescribeState()
        {
            return "time=" + _hour.ToString("00") + ":" + _minute.ToString("00");
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        readonly string _text;
        readonly ToastLength _duration;

        Toast(string text, ToastLength duration)
        {
            _text = text;
            _duration = duration;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text, duration);
        }

        /// <summary>Shows the text on the device's screen for 2 s (Short) or 3.5 s (Long).</summary>
        public void Show()
        {
            Android.Runtime.DeviceHost.ShowToast(_text, _duration == ToastLength.Long ? 3500 : 2000);
        }
    }
}
