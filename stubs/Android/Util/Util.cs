// Stand-in of Android.Util (Log, DisplayMetrics, TypedValue, IAttributeSet): logcat goes to stderr, a fixed 1080x1920 screen.
using System;

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// Android's own constructor leaves every field at zero; this one fills in a fixed
        /// 1080x1920 screen at density 3.
        /// </summary>
        public DisplayMetrics()
        {
            WidthPixels = 1080;
            HeightPixels = 1920;
            Density = 3f;
            ScaledDensity = 3f;
            Xdpi = 480f;
            Ydpi = 480f;
        }

        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
        public float ScaledDensity { get; set; }
        public float Xdpi { get; set; }
        public float Ydpi { get; set; }

        internal void CopyTo(DisplayMetrics other)
        {
            other.WidthPixels = WidthPixels;
            other.HeightPixels = HeightPixels;
            other.Density = Density;
            other.ScaledDensity = ScaledDensity;
            other.Xdpi = Xdpi;
            other.Ydpi = Ydpi;
        }
    }

    public class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Px: return value;
                case ComplexUnitType.Dip: return value * metrics.Density;
                case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt: return value * metrics.Xdpi * (1.0f / 72);
                case ComplexUnitType.In: return value * metrics.Xdpi;
                case ComplexUnitType.Mm: return value * metrics.Xdpi * (1.0f / 25.4f);
            }
            return 0;
        }
    }

    /// <summary>The attributes of one element of a layout file, as handed to a view's (Context, IAttributeSet) constructor.</summary>
    public interface IAttributeSet
    {
        string GetAttributeValue(string namespaceUri, string name);
    }

    public sealed class Log : Java.Lang.Object
    {
        static readonly object Gate = new object();

        static int Write(char level, string tag, string msg)
        {
            lock (Gate)
                Console.Error.WriteLine(level + "/" + tag + ": " + msg);
            // Always 0 here, unlike Android's Log calls, which return the number of bytes written.
            return 0;
        }

        public static int Debug(string tag, string msg) { return Write('D', tag, msg); }
        public static int Error(string tag, string msg) { return Write('E', tag, msg); }
        public static int Info(string tag, string msg) { return Write('I', tag, msg); }
        public static int Warn(string tag, string msg) { return Write('W', tag, msg); }
    }
}
