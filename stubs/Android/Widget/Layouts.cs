// Stand-in of Android.Widget layouts (LinearLayout, FrameLayout, RelativeLayout, AbsoluteLayout, ScrollView, RadioGroup): child lists with their layout parameters.
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            var a = attrs as XmlAttributeSet;
            // Only the orientation attribute is read here; Android's LinearLayout also reads
            // gravity, weightSum and baseline attributes, which this stub ignores.
            if (a != null && a.Android("orientation") == "vertical")
                Orientation = Orientation.Vertical;
        }

        protected LinearLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Orientation Orientation { get; set; }

        internal override bool StacksChildren { get { return Orientation == Orientation.Vertical; } }

        internal override int ContentWidth(int available)
        {
            if (Orientation == Orientation.Vertical)
                return base.ContentWidth(available);
            int total = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child.Visibility == ViewStates.Gone)
                    continue;
                child.Measure(MeasureSpec.MakeMeasureSpec(Math.Max(0, available - total), MeasureSpecMode.AtMost), MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
                total += child.MeasuredWidth;
            }
            return Math.Min(total, available);
        }

        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) { return p is LayoutParams; }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return Orientation == Orientation.Vertical
                ? new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                : new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        }

        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) { return new LayoutParams(p); }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) { return new LayoutParams(Context, attrs); }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
                var l = source as LayoutParams;
                if (l != null)
                {
                    Weight = l.Weight;
                    Gravity = l.Gravity;
                }
            }

            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                // Of the child attributes, only layout_weight is read; layout_gravity keeps its
                // default, unlike Android, which reads it from XML too.
                var a = attrs as XmlAttributeSet;
                if (a == null)
                    return;
                var w = a.Android("layout_weight");
                float weight;
                if (w != null && float.TryParse(w, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out weight))
                    Weight = weight;
            }

            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected FrameLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>Set on a window's DecorView: the token its views report.</summary>
        internal Android.OS.IBinder WindowTokenOfDecor { get; set; }

        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) { return p is LayoutParams; }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        }

        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) { return new LayoutParams(p); }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) { return new LayoutParams(Context, attrs); }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
                var l = source as LayoutParams;
                if (l != null)
                    Gravity = l.Gravity;
            }
            /// <summary>
            /// Gravity is not read from XML here and stays at its default, while Android's
            /// FrameLayout.LayoutParams takes layout_gravity from the attributes.
            /// </summary>
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }

            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected RelativeLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) { return p is LayoutParams; }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        }

        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) { return new LayoutParams(p); }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) { return new LayoutParams(Context, attrs); }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            /// <summary>
            /// Placement rules such as layout_below or layout_alignParentTop are not read here, so
            /// children get no relative positions, unlike Android, which parses them into rules.
            /// </summary>
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
        }
    }

    public class AbsoluteLayout : ViewGroup
    {
        public AbsoluteLayout(Context context) : base(context) { }
        public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AbsoluteLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public AbsoluteLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected AbsoluteLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected ScrollView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>Scrolls within the content: between 0 and the child's height less the view's.</summary>
        public override void ScrollTo(int x, int y)
        {
            // The x argument and padding are ignored: horizontal scroll is always set to 0. With
            // no child this still scrolls to 0, whereas Android's ScrollView does nothing when it
            // has no child.
            var child = GetChildAt(0);
            int max = child == null ? 0 : Math.Max(0, child.Height - Height);
            base.ScrollTo(0, Math.Max(0, Math.Min(y, max)));
        }

        /// <summary>
        /// Jumps at once with no animation, unlike Android, which animates the scroll.
        /// </summary>
        public void SmoothScrollBy(int dx, int dy) { ScrollBy(dx, dy); }

        public void SmoothScrollTo(int x, int y) { ScrollTo(x, y); }
    }

    public class RadioGroup : LinearLayout
    {
        int _checkedId = NoId;

        public RadioGroup(Context context) : base(context) { Orientation = Orientation.Vertical; }

        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var a = attrs as XmlAttributeSet;
            Orientation = a != null && a.Android("orientation") == "horizontal" ? Orientation.Horizontal : Orientation.Vertical;
            var initial = a == null ? null : a.Android("checkedButton");
            if (initial != null)
                _checkedId = Android.Content.Res.ResourceTable.Current.Reference(initial);
        }

        protected RadioGroup(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal int CheckedRadioButtonId { get { return _checkedId; } }

        public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
        {
            var radio = child as RadioButton;
            if (radio != null && (radio.Checked || (radio.Id != NoId && radio.Id == _checkedId)))
            {
                _checkedId = NoId;
                base.AddView(child, index, @params);
                if (radio.Checked)
                    ChildCheckedChanged(radio);
                else
                    radio.Checked = true;
                return;
            }
            base.AddView(child, index, @params);
        }

        public void Check(int id)
        {
            if (id == NoId)
            {
                ClearCheck();
                return;
            }
            // An id that is not a direct child radio button is ignored here; Android's RadioGroup
            // records it as the checked id anyway.
            var radio = FindViewById(id) as RadioButton;
            if (radio != null && radio.Parent == this)
                radio.Checked = true;
        }

        public void ClearCheck()
        {
            for (int i = 0; i < ChildCount; i++)
            {
                var radio = GetChildAt(i) as RadioButton;
                if (radio != null && radio.Checked)
                    radio.Checked = false;
            }
            _checkedId = NoId;
        }

        /// <summary>A child radio button was checked or unchecked: keeps one checked at most.</summary>
        internal void ChildCheckedChanged(RadioButton radio)
        {
            if (radio.Checked)
            {
                for (int i = 0; i < ChildCount; i++)
                {
                    var other = GetChildAt(i) as RadioButton;
                    if (other != null && other != radio && other.Checked)
                        other.Checked = false;
                }
                _checkedId = radio.Id;
            }
            else if (radio.Id == _checkedId)
                _checkedId = NoId;
        }
    }
}
