// Stand-in of Android.Support.V4.App.FragmentActivity: an activity whose SupportFragmentManager moves its fragments along with its own lifecycle.
using Android.OS;

namespace Android.Support.V4.App
{
    public class FragmentActivity : Android.App.Activity
    {
        private FragmentManagerImpl _fragments;

        public FragmentActivity()
        {
        }

        internal bool FragmentsDestroyed { get; private set; }

        private FragmentManagerImpl Fragments
        {
            get
            {
                if (_fragments == null)
                {
                    _fragments = new FragmentManagerImpl(this);
                }
                return _fragments;
            }
        }

        public FragmentManager SupportFragmentManager => Fragments;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Fragments are not restored from savedInstanceState, whereas the support library
            // recreates the fragments saved with the activity.
            Fragments.DispatchState(Fragment.Created);
        }

        protected override void OnStart()
        {
            base.OnStart();
            Fragments.ExecutePendingTransactions();
            Fragments.DispatchState(Fragment.Started);
        }

        protected override void OnPostResume()
        {
            base.OnPostResume();
            OnResumeFragments();
        }

        protected virtual void OnResumeFragments()
        {
            Fragments.DispatchState(Fragment.Resumed);
        }

        protected override void OnPause()
        {
            base.OnPause();
            Fragments.DispatchState(Fragment.Started);
        }

        protected override void OnStop()
        {
            base.OnStop();
            Fragments.DispatchState(Fragment.ActivityCreated);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Fragments.DispatchState(Fragment.Initializing);
            FragmentsDestroyed = true;
        }

        public override void OnBackPressed()
        {
            if (!Fragments.PopBackStackImmediate())
            {
                base.OnBackPressed();
            }
        }
    }
}
