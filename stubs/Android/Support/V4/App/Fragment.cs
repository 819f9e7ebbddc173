// Stand-in of Android.Support.V4.App.Fragment: a piece of an activity's screen, moved through its lifecycle by the FragmentManager of its host.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.App
{
    public class Fragment : Java.Lang.Object
    {
        internal const int Initializing = 0;
        internal const int Created = 1;
        internal const int ActivityCreated = 2;
        internal const int Started = 3;
        internal const int Resumed = 4;

        internal int State = Initializing;
        internal FragmentManager Manager;
        internal int ContainerId;

        public Fragment()
        {
        }

        public Bundle Arguments { get; set; }

        public FragmentActivity Activity { get; private set; }

        public Android.Views.View View { get; private set; }

        internal string Tag;

        public Android.Content.Res.Resources Resources
        {
            get
            {
                if (Activity == null)
                {
                    throw new InvalidOperationException("Fragment " + GetType().Name + " not attached to Activity");
                }
                return Activity.Resources;
            }
        }

        public void StartActivity(Intent intent)
        {
            // Throws NullReferenceException when the fragment is not attached, where the support
            // library throws IllegalStateException.
            Activity.StartActivity(intent);
        }

        public virtual void OnAttach(Android.App.Activity activity)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        internal virtual LayoutInflater GetLayoutInflaterForView()
        {
            return LayoutInflater.From(Activity);
        }

        internal virtual void AttachView(Android.Views.View view, Android.Views.ViewGroup container)
        {
            if (container != null && view.Parent == null)
            {
                container.AddView(view);
            }
        }

        // One step up or down the lifecycle; the FragmentManager calls it until the fragment
        // reaches the state of its host.
        internal void StepUp(FragmentActivity host)
        {
            switch (State)
            {
                case Initializing:
                    Activity = host;
                    OnAttach(host);
                    // No saved state is ever passed, so every create and view callback gets null,
                    // whereas a restored fragment on Android receives its saved Bundle.
                    OnCreate(null);
                    State = Created;
                    break;
                case Created:
                    var container = ContainerId != 0 ? host.FindViewById(ContainerId) as ViewGroup : null;
                    var view = OnCreateView(GetLayoutInflaterForView(), container, null);
                    View = view;
                    if (view != null)
                    {
                        AttachView(view, container);
                    }
                    OnActivityCreated(null);
                    State = ActivityCreated;
                    break;
                case ActivityCreated:
                    OnStart();
                    State = Started;
                    break;
                case Started:
                    OnResume();
                    State = Resumed;
                    break;
            }
        }

        internal void StepDown()
        {
            switch (State)
            {
                // No OnPause is called on the way down, and stepping below Created calls neither
                // OnDestroy nor OnDetach, as Android's Fragment would.
                case Resumed:
                    State = Started;
                    break;
                case Started:
                    OnStop();
                    State = ActivityCreated;
                    break;
                case ActivityCreated:
                    OnDestroyView();
                    if (View != null && View.Parent is ViewGroup parent)
                    {
                        parent.RemoveView(View);
                    }
                    View = null;
                    State = Created;
                    break;
                case Created:
                    Activity = null;
                    State = Initializing;
                    break;
            }
        }
    }
}
