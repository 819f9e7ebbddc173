// Stand-in of Android.Support.V7.Widget.LinearLayoutManager, GridLayoutManager and LinearSmoothScroller: a list or grid of the RecyclerView's items; scrolls end at once.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Support.V7.Widget
{
    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        protected LinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public LinearLayoutManager(Context context)
        {
        }

        /// <summary>
        /// Orientation and reverseLayout are ignored in this stub; the library lays items out in
        /// that direction and order.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
        }

        public LinearLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
        }

        public override void SmoothScrollToPosition(RecyclerView recyclerView, RecyclerView.State state, int position)
        {
            var scroller = new LinearSmoothScroller(recyclerView.Context);
            scroller.TargetPosition = position;
            StartSmoothScroll(scroller);
        }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        private SpanSizeLookup _spanSizeLookup;

        protected GridLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// spanCount is ignored in this stub; the library places items in that many spans per row
        /// or column.
        /// </summary>
        public GridLayoutManager(Context context, int spanCount) : base(context)
        {
        }

        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout)
        {
        }

        public GridLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public void SetSpanSizeLookup(SpanSizeLookup spanSizeLookup)
        {
            // The lookup is only stored; nothing in this stub asks it for span sizes, unlike the
            // library, which sizes each item by it.
            _spanSizeLookup = spanSizeLookup;
        }

        public abstract class SpanSizeLookup : Java.Lang.Object
        {
            public abstract int GetSpanSize(int position);
        }
    }

    public class LinearSmoothScroller : RecyclerView.SmoothScroller
    {
        public const int SnapToStart = -1;
        public const int SnapToEnd = 1;

        public LinearSmoothScroller(Context context)
        {
        }

        /// <summary>
        /// Fixed at 0, the same value as SNAP_TO_ANY, in this stub; the library picks start or end
        /// from the direction of the scroll.
        /// </summary>
        protected virtual int VerticalSnapPreference => 0;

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
    }
}
