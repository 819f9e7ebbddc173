/*
 * Opens a hint fragment that highlights a menu card and its section on the main screen's
 * RecyclerView. The constructor casts the list's existing adapter and layout manager to their
 * concrete types and attaches its own scroll listener and touch handler. ShowDoHintFragment blocks
 * list touches and finds the section for the backend's menu card. If that section isn't already at
 * the top, it scrolls there and waits up to two seconds. It then locates the section and card
 * views among the visible children and passes the screen rectangle spanning both to the fragment.
 * The _enableTouchRecyclerView flag is shared between that sequence and the touch handler.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using Frontend.Activities.DigitalOrdering;
using Frontend.Helpers;
using System;
using System.Linq;

namespace Modules.DigitalOrdering
{
    public class DoMainScreenHintShower
    {
        private readonly Activity _activity;
        private readonly RecyclerView _mainScreenList;
        private readonly MainScreenAdapter _mainScreenListAdapter;
        private readonly HintListScrollListener _mainScreenScrollListener;
        private readonly MainScreenGridLayoutManager _mainScreenLayoutManager;

        /// <summary>
        /// While this is false, the touch handler consumes every touch on the list. This keeps the
        /// user from scrolling while the automatic scroll and the view measurement run.
        /// </summary>
        private bool _enableTouchRecyclerView = true;

        public DoMainScreenHintShower(Activity activity, RecyclerView mainScreenList)
        {
            _activity = activity;
            _mainScreenList = mainScreenList;
            _mainScreenListAdapter = (MainScreenAdapter)_mainScreenList.GetAdapter();
            _mainScreenScrollListener = new HintListScrollListener();
            _mainScreenList.AddOnScrollListener(_mainScreenScrollListener);
            _mainScreenLayoutManager = (MainScreenGridLayoutManager)_mainScreenList.GetLayoutManager();
            _mainScreenList.Touch += MainScreenListOnTouch;
        }

        private void MainScreenListOnTouch(object sender, View.TouchEventArgs touchEventArgs)
        {
            // Marking the event handled consumes it before the RecyclerView processes it.
            touchEventArgs.Handled = !_enableTouchRecyclerView;
        }

        /// <summary>
        /// Because this is async void, callers cannot await it. Control returns to them at the
        /// await, while touches stay blocked until the method resumes and finishes.
        /// </summary>
        public async void ShowDoHintFragment()
        {
            _enableTouchRecyclerView = false;
            ShowMenuCard menuCard = LpBackend.Instance.GetShowMenuCard();
            Section section = LpBackend.Instance.Sections.FirstOrDefault(s => s.Id == menuCard.SectionId);
            // With no section matching the card's SectionId, touches are re-enabled and no hint
            // appears.
            if (section == null)
            {
                _enableTouchRecyclerView = true;
                return;
            }
            int sectionPosition = _mainScreenListAdapter.GetAdapterPositionByDataItem(section);
            if (NeedScrollToView(section.Id))
            {
                _mainScreenList.SmoothScrollToPosition(sectionPosition);
                // Marks the listener as being in an automatic scroll, then waits at most 2000 ms
                // for its ScrollEnded signal. On timeout WaitAsync returns false, and the flag is
                // cleared here instead.
                _mainScreenScrollListener.StartedAutoScrolling = true;
                bool scrollHappened = await _mainScreenScrollListener.ScrollEnded.WaitAsync(2000);
                if (!scrollHappened)
                {
                    _mainScreenScrollListener.StartedAutoScrolling = false;
                }
            }
            // The views are searched again after scrolling, because the set of attached children
            // may have changed.
            ComputeAndShowHintFragment(menuCard.Id, section.Id);
            _enableTouchRecyclerView = true;
        }

        /// <summary>
        /// Passes -1 as the card id, so only the section view matters. Returns true when the
        /// section isn't an attached child. It also returns true when the section's top, minus its
        /// top margin, differs from padding plus ScrollTopOffSet by more than 5 px. Example:
        /// padding 0, offset 100 and top 103 give a difference of 3, so no scroll is needed.
        /// </summary>
        public bool NeedScrollToView(int sectionId)
        {
            View sectionView, menuCardView;
            FindHighLightViews(-1, sectionId, out sectionView, out menuCardView);
            RecyclerView.LayoutParams layoutParams = sectionView?.LayoutParameters as RecyclerView.LayoutParams;
            if (layoutParams != null)
            {
                int viewTop = _mainScreenLayoutManager.GetDecoratedTop(sectionView) - layoutParams.TopMargin;
                return Math.Abs(_mainScreenLayoutManager.PaddingTop
                       + _mainScreenLayoutManager.ScrollTopOffSet
                       - viewTop) > 5;
            }
            return true;
        }

        public void ResetAutoScrolling()
        {
            _mainScreenScrollListener.StartedAutoScrolling = false;
        }
        
        private void ComputeAndShowHintFragment(int menuCardId, int sectionId)
        {
            View sectionView, menuCardView;
            FindHighLightViews(menuCardId, sectionId, out sectionView, out menuCardView);
            // The hint is shown only if both views are currently attached. Otherwise nothing is
            // shown.
            if (sectionView != null && menuCardView != null)
            {
                ShowHintFragmentForViews(sectionView, menuCardView);
            }
        }

        private void ShowHintFragmentForViews(View sectionView, View couponView)
        {
            Rect decorRect = new Rect();
            // The visible display frame is the window area not covered by system bars. Its Left
            // and Top act as the offset between screen and window coordinates.
            _activity.Window.DecorView.GetWindowVisibleDisplayFrame(decorRect);
            //Calculate all visible elements Rect
            Rect hightLightRect = GetHightLightRectByViews(sectionView, couponView);
            // The corrected rect goes to the fragment, which positions the highlight in window
            // coordinates.
            Rect correctedHighLight = CorrectStatusBar(hightLightRect, decorRect);
            // Both values are in screen coordinates, so this is the space left below the highlight
            // for the description. Example: frame bottom 1800 and highlight bottom 600 give 1200.
            int orderDescriptionHeight = decorRect.Bottom - hightLightRect.Bottom;

            var fragment = new DigitalOrderingHintFragment()
            {
                Arguments = new Bundle()
            };

            // The fragment reads these two keys from its arguments.
            fragment.Arguments.PutParcelable("DO_HINT_RECT", correctedHighLight);
            fragment.Arguments.PutInt("DO_HINT_DESCRIPTION_HEIGHT", orderDescriptionHeight);
            fragment.ShowFragment();
        }

        /// <summary>
        /// Only attached children are scanned, so off-screen items are never found. A later match
        /// overwrites an earlier one. If the section and card ids are equal, the view counts as the
        /// section.
        /// </summary>
        private void FindHighLightViews(int menuCardId, int sectionId, out View sectionView, out View couponView)
        {
            sectionView = null;
            couponView = null;

            for (int i = 0; i < _mainScreenList.ChildCount; i++)
            {
                View view = _mainScreenList.GetChildAt(i);
                RecyclerView.ViewHolder viewHolder = _mainScreenList.GetChildViewHolder(view);
                if (viewHolder is AdapterViewHolder)
                {
                    //Find id because single section can be shown in recycler, if you didn't come back
                    int id = ((AdapterViewHolder)viewHolder).ElementId;
                    if (id == sectionId)
                    {
                        sectionView = view;
                    }
                    else if (id == menuCardId)
                    {
                        couponView = view;
                    }
                }
            }
        }

        /// <summary>
        /// The rectangle spans from the first view's top-left corner to the second view's
        /// bottom-right corner in screen coordinates. Example: a section at (0,300) and a card at
        /// (0,400) of size 500×200 give (0,300,500,600).
        /// </summary>
        private Rect GetHightLightRectByViews(View first, View second)
        {
            var firstViewLocation = new int[2];
            first.GetLocationOnScreen(firstViewLocation);
            var secondViewLocation = new int[2];
            second.GetLocationOnScreen(secondViewLocation);
            return new Rect(firstViewLocation[0], firstViewLocation[1],
                secondViewLocation[0] + second.Width, secondViewLocation[1] + second.Height);
        }

        /// <summary>
        /// Subtracts the frame's origin from every side. Example: a highlight top of 300 with a
        /// frame top of 72 becomes 228.
        /// </summary>
        private Rect CorrectStatusBar(Rect highLightRect, Rect decorRect)
        {
            return new Rect(
                highLightRect.Left - decorRect.Left,
                highLightRect.Top - decorRect.Top,
                highLightRect.Right - decorRect.Left,
                highLightRect.Bottom - decorRect.Top);
        }
    }
}
