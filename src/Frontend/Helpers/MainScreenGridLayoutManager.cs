/*
 * A GridLayoutManager that turns off predictive item animations. Its smooth scrolling brings the
 * target item to the top, offset by ScrollTopOffSet.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Graphics;

namespace Frontend.Helpers
{
    public class MainScreenGridLayoutManager : GridLayoutManager
    {
        /// <summary>
        /// Read when each smooth scroll starts, so a change affects only later scrolls.
        /// </summary>
        public int ScrollTopOffSet { get; set; }

        /// <summary>
        /// Constructor for when the runtime wraps an existing Java instance through JNI.
        /// </summary>
        protected MainScreenGridLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) 
            : base(javaReference, transfer)
        {
        }
        public MainScreenGridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) 
            : base(context, spanCount, orientation, reverseLayout)
        {
        }
        public MainScreenGridLayoutManager(Context context, int spanCount) : base(context, spanCount)
        {
        }
        public MainScreenGridLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : 
            base(context, attrs, defStyleAttr, defStyleRes)
        {
        }


        /// <summary>
        /// Returning false tells RecyclerView to skip predictive, pre-layout item animations for
        /// this layout.
        /// </summary>
        public override bool SupportsPredictiveItemAnimations()
        {
            return false;
        }

        public override void SmoothScrollToPosition(RecyclerView recyclerView, RecyclerView.State state, int position)
        {
            // A new scroller is created on each call, snapping the target item to the top with the configured offset

            var smoothScroller = new TopSnappedSmoothScroller(recyclerView.Context,ScrollTopOffSet);

            smoothScroller.TargetPosition = position;
            StartSmoothScroll(smoothScroller);
        }

       
    }
}
