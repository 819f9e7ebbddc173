/*
 * Has the same seven callbacks as Android's Application.IActivityLifecycleCallbacks, one for each
 * activity lifecycle event. Each receives the Activity, and the created and save-state callbacks
 * also take a Bundle.
 */
using Android.App;
using Android.OS;

namespace Frontend.Utils.Activitylifecyclecallbackscompat
{
    public interface IActivityLifecycleCallbacksCompat
    {
        void OnActivityCreated(Activity activity, Bundle savedInstanceState);
	    void OnActivityDestroyed(Activity activity);
	    void OnActivityPaused(Activity activity);
	    void OnActivityResumed(Activity activity);
	    void OnActivitySaveInstanceState(Activity activity, Bundle outState);
	    void OnActivityStarted(Activity activity);
        void OnActivityStopped(Activity activity);
    }
}
