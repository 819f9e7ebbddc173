// Stand-in of Android.Support.V4.View.PagerAdapter: supplies the pages of a stand-in ViewPager.
using System;
using Android.Views;

namespace Android.Support.V4.View
{
    /// <summary>
    /// There is no NotifyDataSetChanged or GetItemPosition, unlike the library, so a pager is never
    /// told that its pages changed.
    /// </summary>
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }

        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);

        public virtual void StartUpdate(ViewGroup container)
        {
        }

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            throw new NotSupportedException("Required method InstantiateItem was not overridden");
        }

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            throw new NotSupportedException("Required method DestroyItem was not overridden");
        }

        public virtual void FinishUpdate(ViewGroup container)
        {
        }
    }
}
