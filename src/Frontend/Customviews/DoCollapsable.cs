/*
 * Collapses and expands a view, either at once or through height animations, and reports the new
 * state. DoCollapsable drives the change. ExpandAnimation grows the view from 1 pixel to its
 * measured height and scrolls a connected ScrollView along with it. HideAnimation shrinks the view
 * from its measured height to zero before it is hidden. For animated changes, IsCollapsed is set
 * and OnCollapsed fires only when the animation ends.
 */
using System;
using Android.Animation;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace Frontend.Customviews
{
	public class DoCollapsable
	{
		const int ScaleAnimationDuration = 400; 

		bool _isCollapsed;
		View _view;
		View _header;
		ScrollView _scrollView;

		public Action<View, bool> OnCollapsed;

		public DoCollapsable(View view)
		{
			_view = view;
		}

		public void SetHeader(View header)
		{
			_header = header;
		}

		public bool IsCollapsed
		{
			get { return _isCollapsed; }
			private set
			{
				// The callback runs before the field is updated. A handler that reads IsCollapsed
				// sees the old state, while the argument carries the new one.
				if (OnCollapsed != null) OnCollapsed(_view, value);
				_isCollapsed = value;
			}
		}

        public int Height
        {
            get { return _view.Height; }
        }

		public void ConnectScrollView(ScrollView scrollView)
		{
			_scrollView = scrollView;
		}

		public void Expand(bool state, bool animation = true)
		{
			if (state)
			{
				if (animation)
				{
					// The header's distance to the connected scroll view caps follow-scrolling in
					// ExpandAnimation. With no header this is 0, which means no cap.
					var maxDistance = _header != null ? _scrollView.GetDistToScrollView(_header) : 0;

					var animationsComb = new ExpandAnimation(_view, _scrollView, maxDistance);

					animationsComb.Duration = ScaleAnimationDuration;
					animationsComb.AnimationEnd += (sender, e) =>
					{
						IsCollapsed = false;
					};
					_view.StartAnimation(animationsComb);
				}
				else
				{
					// WrapContent gives the view its natural height again, replacing any fixed
					// height that an earlier animation left in its layout parameters.
					_view.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;
					_view.Visibility = ViewStates.Visible;
					_view.RequestLayout();
					IsCollapsed = false;
				}

			}
			else
			{
				if (animation)
				{
					var animationsComb = new HideAnimation(_view);

					animationsComb.Duration = ScaleAnimationDuration;
					animationsComb.AnimationEnd += (sender, e) =>
					{
						// The view is hidden only after the shrink finishes, so the animation
						// stays on screen; its height is left at 0.
						_view.Visibility = ViewStates.Gone;
						IsCollapsed = true;
					};
					_view.StartAnimation(animationsComb);
				}
				else
				{
					_view.Visibility = ViewStates.Gone;
					IsCollapsed = true;
				}
			}
		}
	}

	public class ExpandAnimation : Animation
	{
		View _view;
		ScrollView _scrollView;
		int _targetHeight;
		int _lastHeight;
		int _maxDistScroll;

		public ExpandAnimation(View view, ScrollView scrollView, int maxDistScroll = 0)
		{
			_view = view;
			_scrollView = scrollView;
			_lastHeight = 0;
			_maxDistScroll = maxDistScroll;

			// Measures the content before the height is forced to 1, so the target is the full
			// expanded height.
			_view.Measure(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			_targetHeight = _view.MeasuredHeight;

			_view.LayoutParameters.Height = 1;
			_view.Visibility = ViewStates.Visible;
		}

		protected override void ApplyTransformation(float interpolatedTime, Transformation t)
		{
			// For example, a target of 300 at interpolatedTime 0.5 gives 150.
			var newHeight = (int)(_targetHeight * interpolatedTime);

			// On the final frame the height returns to WrapContent, so later content changes can
			// still resize the view.
			_view.LayoutParameters.Height = interpolatedTime == 1
				? _view.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent
				: newHeight;

			// Scrolls by half of the growth since the last frame; growing from 100 to 160 scrolls
			// by 30. With maxDistScroll 50, scrolling stops once newHeight reaches 100, and with 0
			// it follows the whole expansion.
			if (newHeight < _maxDistScroll * 2 || _maxDistScroll == 0)
				_scrollView?.SmoothScrollBy(0, (newHeight - _lastHeight) / 2);

			_lastHeight = newHeight;
			_view.RequestLayout();
		}

		/// <summary>
		/// Returning true tells the framework that this animation changes the view's size.
		/// </summary>
		public override bool WillChangeBounds()
		{
			return true;
		}
	}

	public class HideAnimation : Animation
	{
		View _view;
		int _initialHeight;

		public HideAnimation(View view)
		{
			_view = view;
			// Uses the last measured height; if the view was never measured, this is 0 and the
			// height stays 0 throughout.
			_initialHeight = _view.MeasuredHeight;
		}

		protected override void ApplyTransformation(float interpolatedTime, Transformation t)
		{
			// For example, 200 at interpolatedTime 0.25 gives 200 - 50 = 150.
			_view.LayoutParameters.Height = _initialHeight - (int)(_initialHeight * interpolatedTime);
			_view.RequestLayout();
		}

		public override bool WillChangeBounds()
		{
			return true;
		}
	}
}
