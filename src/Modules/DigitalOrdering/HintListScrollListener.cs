using System.Threading;
using Android.Support.V7.Widget;

namespace Modules.DigitalOrdering
{
    /// <summary>
    /// Tells the hint shower when a scroll it started itself has come to rest.
    /// </summary>
    public class HintListScrollListener : RecyclerView.OnScrollListener
    {
        public HintListScrollListener()
        {
            ScrollEnded = new SemaphoreSlim(0);
        }

        public bool StartedAutoScrolling { get; set; }

        /// <summary>
        /// Released once each time an automatic scroll goes idle.
        /// </summary>
        public SemaphoreSlim ScrollEnded { get; private set; }

        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            base.OnScrollStateChanged(recyclerView, newState);

            if (newState == RecyclerView.ScrollStateIdle && StartedAutoScrolling)
            {
                StartedAutoScrolling = false;
                ScrollEnded.Release();
            }
        }
    }
}
