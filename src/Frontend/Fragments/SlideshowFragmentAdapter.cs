/*
 * Pager adapter that makes one SlideshowFragment per page, passing it the page position, over a
 * page count fixed when the adapter is built.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using BackendLibrary;

namespace Frontend.Fragments
{
    public class SlideshowFragmentAdapter : FragmentPagerAdapter
    {
        int _count;

        public SlideshowFragmentAdapter(Android.Support.V4.App.FragmentManager fm, int count) : base(fm)
        {
            _count = count;
        }

        public override Android.Support.V4.App.Fragment GetItem(int position)
        {
            return new SlideshowFragment(position);
        }

        /// <summary>
        /// Fixed at construction; pages beyond it are never requested.
        /// </summary>
        public override int Count
        {
            get
            {
                return _count;
            }
        }
    }
}
