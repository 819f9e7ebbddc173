// Stand-in of Android.Support.V7.Widget.LinearLayoutManager, GridLayoutManager and LinearSmoothScroller: a list or grid of the RecyclerView's items; scrolls end at once.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Support.V7.Widget
{
    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        protected LinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Orientation = Vertical;
        }

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        public LinearLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            Orientation = Vertical;
        }

        public int Orientation { get; set; }

        public bool ReverseLayout { get; set; }

        public override void SmoothScrollToPosition(RecyclerView recyclerView, RecyclerView.State state, int position)
        {
            var scroller = new LinearSmoothScroller(recyclerView.Context);
            scroller.TargetPosition = position;
            StartSmoothScroll(scroller);
        }

        public int FindFirstVisibleItemPosition()
        {
            return ItemCount == 0 ? RecyclerView.NoPosition : Owner.FirstVisiblePosition;
        }

        public int FindLastVisibleItemPosition()
        {
            return ItemCount == 0 ? RecyclerView.NoPosition : ItemCount - 1;
        }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        private SpanSizeLookup _spanSizeLookup = new DefaultSpanSizeLookup();

        protected GridLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            SpanCount = 1;
        }

        public GridLayoutManager(Context context, int spanCount) : base(context)
        {
            SpanCount = spanCount;
        }

        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout)
        {
            SpanCount = spanCount;
        }

        public GridLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            SpanCount = 1;
        }

        public int SpanCount { get; set; }

        public void SetSpanSizeLookup(SpanSizeLookup spanSizeLookup)
        {
            _spanSizeLookup = spanSizeLookup ?? new DefaultSpanSizeLookup();
        }

        public SpanSizeLookup GetSpanSizeLookup()
        {
            return _spanSizeLookup;
        }

        public abstract class SpanSizeLookup : Java.Lang.Object
        {
            public abstract int GetSpanSize(int position);
        }

        public sealed class DefaultSpanSizeLookup : SpanSizeLookup
        {
            public override int GetSpanSize(int position)
            {
                return 1;
            }
        }
    }

    public class LinearSmoothScroller : RecyclerView.SmoothScroller
    {
        public const int SnapToStart = -1;
        public const int SnapToEnd = 1;
        public const int SnapToAny = 0;

        public LinearSmoothScroller(Context context)
        {
        }

        protected virtual int HorizontalSnapPreference => SnapToAny;

        protected virtual int VerticalSnapPreference => SnapToAny;

        public virtual int CalculateDtToFit(int viewStart, int viewEnd, int boxStart, int boxEnd, int snapPreference)
        {
            switch (snapPreference)
            {
                case SnapToStart:
                    return boxStart - viewStart;
                case SnapToEnd:
                    return boxEnd - viewEnd;
                default:
                    int dtStart = boxStart - viewStart;
                    if (dtStart > 0)
                    {
                        return dtStart;
                    }
                    int dtEnd = boxEnd - viewEnd;
                    if (dtEnd < 0)
                    {
                        return dtEnd;
                    }
                    return 0;
            }
        }

        protected virtual float CalculateSpeedPerPixel(DisplayMetrics displayMetrics)
        {
            return 25f / displayMetrics.DensityDpi;
        }
    }
}
