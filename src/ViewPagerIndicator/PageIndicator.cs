using Android.Support.V4.View;

namespace ViewPagerIndicator
{
	/// <summary>
	/// The indicator is itself a page change listener, so the bound ViewPager sends its events to
	/// it. Other listeners must be set through SetOnPageChangeListener to get the forwarded events.
	/// </summary>
	public interface PageIndicator : ViewPager.IOnPageChangeListener
	{
		/// <summary>
		/// Bind the indicator to a ViewPager.
		/// </summary>
		/// <param name="view"/>
		void SetViewPager(ViewPager view);

		/// <summary>
		/// Bind the indicator to a ViewPager.
		/// </summary>
		/// <param name="view"/>
		/// <param name="initialPosition"/>
		void SetViewPager(ViewPager view, int initialPosition);

		/// <summary>
		/// <para>Set the current page of both the ViewPager and indicator.</para>
		/// 
		/// <para>This <strong>must</strong> be used if you need to set the page before
		/// the views are drawn on screen (e.g., default start page).</para>
		/// </summary>
		/// <param name="item"/>
		void SetCurrentItem(int item);

		/// <summary>
		/// Set a page change listener which will receive forwarded events.
		/// </summary>
		/// <param name="listener"/>
		void SetOnPageChangeListener(ViewPager.IOnPageChangeListener listener);

		/// <summary>
		/// Notify the indicator that the fragment list has changed.
		/// </summary>
		void NotifyDataSetChanged();
	}
}
