/*
 * Adapts an IActivityLifecycleCallbacksCompat object to Android's
 * Application.IActivityLifecycleCallbacks. RegisterActivityLifecycleCallbacks wraps the compat
 * object in a private Java-backed wrapper and registers the wrapper with the application. From
 * then on, each lifecycle event Android raises goes unchanged, with the same arguments, to the
 * same-named method of the compat object.
 */
using Android.App;
using Android.OS;

namespace Frontend.Utils.Activitylifecyclecallbackscompat
{
    /// <summary>
    /// Registers IActivityLifecycleCallbacksCompat callbacks with the application.
    /// </summary>
    public static class ActivityLifeCycleCompat
    {
        public static void RegisterActivityLifecycleCallbacks(Application application, IActivityLifecycleCallbacksCompat callbacks)
        {
            // A new wrapper is made on every call, so registering the same callbacks twice
            // delivers each event twice. The wrapper is not kept anywhere, so this class offers no
            // way to unregister it.
            application.RegisterActivityLifecycleCallbacks(new ActivityLifecycleCallbacksWrapper(callbacks));
        }

        /// <summary>
        /// Inherits Java.Lang.Object so the managed object has a Java peer that Android can hold
        /// and call back into.
        /// </summary>
        private class ActivityLifecycleCallbacksWrapper : Java.Lang.Object, Application.IActivityLifecycleCallbacks
        {
            /// <summary>
            /// Set only in the constructor. A null here fails only when the first event arrives,
            /// with a NullReferenceException.
            /// </summary>
            private readonly IActivityLifecycleCallbacksCompat _callbacks;

            public ActivityLifecycleCallbacksWrapper(IActivityLifecycleCallbacksCompat callbacks)
            {
                _callbacks = callbacks;
            }

            public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
            {
                _callbacks.OnActivityCreated(activity, savedInstanceState);
            }

            public void OnActivityDestroyed(Activity activity)
            {
                _callbacks.OnActivityDestroyed(activity);
            }

            public void OnActivityPaused(Activity activity)
            {
                _callbacks.OnActivityPaused(activity);
            }

            public void OnActivityResumed(Activity activity)
            {
                _callbacks.OnActivityResumed(activity);
            }

            public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
            {
                _callbacks.OnActivitySaveInstanceState(activity, outState);
            }

            public void OnActivityStarted(Activity activity)
            {
                _callbacks.OnActivityStarted(activity);
            }

            public void OnActivityStopped(Activity activity)
            {
                _callbacks.OnActivityStopped(activity);
            }
        }
    }
}
