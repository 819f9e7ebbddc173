// Stand-in of Android.Support.V4.App.FragmentPagerAdapter: each page is a fragment added to the ViewPager's container by the FragmentManager.
using Android.Support.V4.View;
using Android.Views;

namespace Android.Support.V4.App
{
    public abstract class FragmentPagerAdapter : PagerAdapter
    {
        private readonly FragmentManager _fragmentManager;
        private FragmentTransaction _curTransaction;

        protected FragmentPagerAdapter(FragmentManager fm)
        {
            _fragmentManager = fm;
        }

        public abstract Fragment GetItem(int position);

        public override void StartUpdate(ViewGroup container)
        {
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (_curTransaction == null)
            {
                _curTransaction = _fragmentManager.BeginTransaction();
            }
            var name = "android:switcher:" + container.Id + ":" + position;
            var fragment = _fragmentManager.FindFragmentByTag(name);
            if (fragment == null)
            {
                fragment = GetItem(position);
                _curTransaction.Add(container.Id, fragment, name);
            }
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            if (_curTransaction == null)
            {
                _curTransaction = _fragmentManager.BeginTransaction();
            }
            // Removes the fragment, where the support library only detaches it and keeps it in the
            // FragmentManager, so a page shown again here gets a new fragment from GetItem.
            _curTransaction.Remove((Fragment)@object);
        }

        public override void FinishUpdate(ViewGroup container)
        {
            if (_curTransaction != null)
            {
                _curTransaction.CommitAllowingStateLoss();
                _curTransaction = null;
                _fragmentManager.ExecutePendingTransactions();
            }
        }

        public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object)
        {
            return ((Fragment)@object).View == view;
        }
    }
}
