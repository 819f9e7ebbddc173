using Android.App;
using Android.OS;
using BackendLibrary;

namespace Frontend.Utils.Activitylifecyclecallbackscompat
{
    /// <summary>
    /// Follows every activity of the app: keeps LpFrontend.Context on the one in front, knows
    /// whether any is on screen, and tells the backend when the app goes to the background and
    /// comes back.
    /// </summary>
    public class ActivityLifeCycleListener : IActivityLifecycleCallbacksCompat
    {
        private int _startedActivitiesCount;

        /// <summary>
        /// True while at least one activity of the app is started (visible).
        /// </summary>
        public bool ApplicationShowing
        {
            get { return _startedActivitiesCount > 0; }
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            LpFrontend.Context = activity;
        }

        public void OnActivityStarted(Activity activity)
        {
            _startedActivitiesCount++;
            if (_startedActivitiesCount == 1 && LpBackend.IsEngineRunning())
            {
                LpBackend.Instance.OnApplicationResumed();
            }
        }

        public void OnActivityResumed(Activity activity)
        {
            LpFrontend.Context = activity;
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityStopped(Activity activity)
        {
            if (_startedActivitiesCount > 0)
            {
                _startedActivitiesCount--;
            }
            if (_startedActivitiesCount == 0 && LpBackend.IsEngineRunning())
            {
                LpBackend.Instance.OnApplicationDeactivated();
            }
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityDestroyed(Activity activity)
        {
            // The context must not stay on a destroyed screen: it falls back to the top screen
            // left, or to the application.
            if (LpFrontend.Context == activity)
            {
                var aliveActivities = BaseActivity.GetAliveActivities();
                aliveActivities.Remove(activity as BaseActivity);
                LpFrontend.Context = aliveActivities.Count > 0
                    ? (Android.Content.Context)aliveActivities[aliveActivities.Count - 1]
                    : Application.Context;
            }
        }
    }
}
