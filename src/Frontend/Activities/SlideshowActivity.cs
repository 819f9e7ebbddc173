using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.View;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Utils.i18n;
using Frontend.Fragments;
using ViewPagerIndicator;

namespace Frontend.Activities
{
	/// <summary>
	/// The welcome slideshow of the first launch: the slides are the drawables slideshow_1,
	/// slideshow_2, … of the app. After the last one (or Back) the first launch goes on; the
	/// screen leaves the back stack when the next one opens.
	/// </summary>
	[Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
	public class SlideshowActivity : BaseActivity
	{
		private ViewPager _pager;
		private PageIndicator _indicator;
		private int _slidesCount;

		/// <summary>
		/// The drawable of a slide (position from 0), or 0 when the app has no such slide.
		/// </summary>
		public static int GetSlideImageId(Context context, int position)
		{
			return context.Resources.GetIdentifier("slideshow_" + (position + 1), "drawable", context.PackageName);
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.slideshow_layout);
			SupportActionBar.Hide();

			while (GetSlideImageId(this, _slidesCount) != 0)
			{
				_slidesCount++;
			}
			if (_slidesCount == 0)
			{
				EndSlideshow();
				return;
			}

			_pager = FindViewById<ViewPager>(Resource.Id.pager);
			_pager.Adapter = new SlideshowFragmentAdapter(SupportFragmentManager, _slidesCount);
			_indicator = FindViewById<TextPageIndicator>(Resource.Id.indicator);
			_indicator.SetViewPager(_pager);

			NavigationButtons.SetOneLongAccentButton(I18N.NEXT, (sender, args) =>
			{
				if (_pager.CurrentItem < _slidesCount - 1)
				{
					_indicator.SetCurrentItem(_pager.CurrentItem + 1);
				}
				else
				{
					EndSlideshow();
				}
			});
		}

		public override void OnBackPressed()
		{
			EndSlideshow();
		}

		private void EndSlideshow()
		{
			EngineUtils.NavigateFromLoadingScreen();
		}

		public override ApplicationScreenType GetCurrentScreenType()
		{
			return ApplicationScreenType.SlideshowScreen;
		}
	}
}
