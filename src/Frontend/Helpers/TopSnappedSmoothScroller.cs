using Android.Content;
using Android.Support.V7.Widget;

namespace Frontend.Helpers
{
    /// <summary>
    /// Smooth scroller that stops with the target item at the top of the list, moved down by the
    /// given offset.
    /// </summary>
    public class TopSnappedSmoothScroller : LinearSmoothScroller
    {
        private readonly int _scrollTopOffset;

        public TopSnappedSmoothScroller(Context context, int scrollTopOffset) : base(context)
        {
            _scrollTopOffset = scrollTopOffset;
        }

        protected override int VerticalSnapPreference
        {
            get { return SnapToStart; }
        }

        public override int CalculateDtToFit(int viewStart, int viewEnd, int boxStart, int boxEnd, int snapPreference)
        {
            return boxStart + _scrollTopOffset - viewStart;
        }
    }
}
