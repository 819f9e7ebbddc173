// Stand-in of Android.Views.Animations: an animation jumps to its end, which arrives on the main looper (chained ones take their real duration).
using System;
using System.Globalization;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;

namespace Android.Views.Animations
{
    public enum Dimension
    {
        Absolute = 0,
        RelativeToSelf = 1,
        RelativeToParent = 2
    }

    public class Transformation : Java.Lang.Object
    {
        public float Alpha { get; set; } = 1f;
    }

    public abstract class Animation : Java.Lang.Object
    {
        public const int Infinite = -1;

        [ThreadStatic] static bool _inEndHandler;

        View _view;
        int _run;
        bool _started;
        bool _ended;

        protected Animation() { }

        public long Duration { get; set; }
        public bool FillAfter { get; set; }
        public long StartOffset { get; set; }
        public int RepeatCount { get; set; }

        public class AnimationEndEventArgs : EventArgs
        {
            public AnimationEndEventArgs(Animation animation) { Animation = animation; }
            public Animation Animation { get; }
        }

        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t) { }

        /// <summary>
        /// Every animation reports a bounds change here, AlphaAnimation included, which returns
        /// false on Android.
        /// </summary>
        public virtual bool WillChangeBounds() { return true; }

        /// <summary>Started by View.StartAnimation: the last frame and the end are posted at once (an infinite one runs until cancelled).
        /// One started from another's end (a chained sequence, possibly endless) takes its real duration, so it does not keep the looper busy.</summary>
        internal void Run(View view)
        {
            _view = view;
            _started = true;
            _ended = false;
            int run = ++_run;
            if (RepeatCount == Infinite)
                return;
            long delay = _inEndHandler ? Math.Max(1, Duration + StartOffset) : 0;
            Android.Runtime.DeviceHost.PostDelayed(() =>
            {
                if (run != _run || _ended)
                    return;
                ApplyTransformation(1f, new Transformation());
                End();
            }, delay);
        }

        void End()
        {
            _ended = true;
            _run++;
            if (_view != null)
                _view.AnimationFinished(this);
            var handler = AnimationEnd;
            if (handler == null)
                return;
            bool outer = _inEndHandler;
            _inEndHandler = true;
            try { handler(this, new AnimationEndEventArgs(this)); }
            finally { _inEndHandler = outer; }
        }

        public void Cancel()
        {
            if (_started && !_ended)
                End();
        }

        internal void Detach() { Cancel(); }
    }

    public class ScaleAnimation : Animation
    {
        public ScaleAnimation(float fromX, float toX, float fromY, float toY)
            : this(fromX, toX, fromY, toY, Dimension.Absolute, 0, Dimension.Absolute, 0) { }

        /// <summary>
        /// The pivot arguments are ignored, unlike Android, which scales about the given pivot
        /// point.
        /// </summary>
        public ScaleAnimation(float fromX, float toX, float fromY, float toY, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue)
        {
            FromX = fromX;
            ToX = toX;
            FromY = fromY;
            ToY = toY;
        }

        internal float FromX { get; }
        internal float ToX { get; }
        internal float FromY { get; }
        internal float ToY { get; }
    }

    /// <summary>
    /// ApplyTransformation is not overridden, so the alpha is never changed here, unlike Android,
    /// which sets it between fromAlpha and toAlpha on every frame.
    /// </summary>
    public class AlphaAnimation : Animation
    {
        public AlphaAnimation(float fromAlpha, float toAlpha)
        {
            FromAlpha = fromAlpha;
            ToAlpha = toAlpha;
        }

        internal float FromAlpha { get; }
        internal float ToAlpha { get; }
    }

    /// <summary>An animation read from Resources/anim other than a scale: only its timing matters here.</summary>
    sealed class ResourceAnimation : Animation
    {
    }

    public class AnimationUtils : Java.Lang.Object
    {
        public static Animation LoadAnimation(Context context, int id)
        {
            var root = ResourceTable.Current.XmlResource(id, "anim");
            return FromXml(root);
        }

        /// <summary>
        /// A set or any other element becomes a ResourceAnimation whose duration covers its longest
        /// child; the children themselves are never run, unlike Android, which builds an
        /// AnimationSet that plays them together.
        /// </summary>
        static Animation FromXml(XElement el)
        {
            Animation a;
            if (el.Name.LocalName == "scale")
                a = new ScaleAnimation(Float(el, "fromXScale", 1), Float(el, "toXScale", 1), Float(el, "fromYScale", 1), Float(el, "toYScale", 1));
            else
                a = new ResourceAnimation();
            long duration = Long(el, "duration", 0);
            int repeat = 0;
            foreach (var child in el.Elements())
            {
                var c = FromXml(child);
                duration = Math.Max(duration, c.Duration + c.StartOffset);
                if (c.RepeatCount == Animation.Infinite)
                    repeat = Animation.Infinite;
            }
            a.Duration = duration;
            a.StartOffset = Long(el, "startOffset", 0);
            var r = ResourceTable.Attr(el, "repeatCount");
            a.RepeatCount = r == "infinite" ? Animation.Infinite : r != null ? int.Parse(r, CultureInfo.InvariantCulture) : repeat;
            a.FillAfter = ResourceTable.Attr(el, "fillAfter") == "true";
            return a;
        }

        static float Float(XElement el, string name, float fallback)
        {
            var v = ResourceTable.Attr(el, name);
            return v == null ? fallback : float.Parse(v.TrimEnd('%'), CultureInfo.InvariantCulture);
        }

        static long Long(XElement el, string name, long fallback)
        {
            var v = ResourceTable.Attr(el, name);
            long l;
            return v != null && long.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : fallback;
        }
    }
}
