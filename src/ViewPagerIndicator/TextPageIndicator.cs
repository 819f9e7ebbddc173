/*
 * Binds to a ViewPager and draws its text from a stored current page. SetViewPager registers this
 * view as the pager's page-change listener and takes the pager's current item. Selection events
 * update the page and the text. Every event is then passed on to the one optional listener set
 * with SetOnPageChangeListener.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Widget;

namespace ViewPagerIndicator
{
	/// <summary>
	/// Shows the current page of the bound ViewPager as "page / pages".
	/// </summary>
	public class TextPageIndicator : TextView, PageIndicator
	{
		private ViewPager _viewPager;
		private ViewPager.IOnPageChangeListener _listener;
		/// <summary>
		/// Zero-based, so it is shown plus one.
		/// </summary>
		private int _currentPage;

		protected TextPageIndicator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public TextPageIndicator(Context context) : base(context)
		{
		}

		public TextPageIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public void SetViewPager(ViewPager view)
		{
			_viewPager = view;
			_viewPager.AddOnPageChangeListener(this);
			_currentPage = _viewPager.CurrentItem;
			NotifyDataSetChanged();
		}

		public void SetViewPager(ViewPager view, int initialPosition)
		{
			SetViewPager(view);
			SetCurrentItem(initialPosition);
		}

		public void SetCurrentItem(int item)
		{
			// A pager must already be bound, because this line uses _viewPager without a null
			// check.
			_viewPager.CurrentItem = item;
			// Reads the page back from the pager instead of using item, so an out-of-range item
			// shows whatever page the pager settled on.
			_currentPage = _viewPager.CurrentItem;
			NotifyDataSetChanged();
		}

		public void SetOnPageChangeListener(ViewPager.IOnPageChangeListener listener)
		{
			_listener = listener;
		}

		/// <summary>
		/// Call this after the adapter's count changes, because nothing else here watches the
		/// adapter.
		/// </summary>
		public void NotifyDataSetChanged()
		{
			var count = _viewPager == null || _viewPager.Adapter == null ? 0 : _viewPager.Adapter.Count;
			// For example, page index 2 of 5 shows "3 / 5". No pager, no adapter or an empty
			// adapter shows empty text.
			Text = count == 0 ? "" : (_currentPage + 1) + " / " + count;
		}

		public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
		{
			if (_listener != null)
			{
				_listener.OnPageScrolled(position, positionOffset, positionOffsetPixels);
			}
		}

		public void OnPageSelected(int position)
		{
			// The text is updated before forwarding, so the listener sees the indicator already
			// current.
			_currentPage = position;
			NotifyDataSetChanged();
			if (_listener != null)
			{
				_listener.OnPageSelected(position);
			}
		}

		public void OnPageScrollStateChanged(int state)
		{
			if (_listener != null)
			{
				_listener.OnPageScrollStateChanged(state);
			}
		}
	}
}
