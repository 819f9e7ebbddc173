using Android.Content;

namespace Frontend.Helpers
{
    /// <summary>
    /// Flags the app keeps in Android shared preferences.
    /// </summary>
    public class SharedPreference
    {
        private const string PreferencesName = "lp_shared_preferences";
        private const string ShowedGeofenceRequestKey = "SHOWED_GEOFENCE_REQUEST";
        private const string ShowedGeofenceRequestInSettingsKey = "SHOWED_GEOFENCE_REQUEST_IN_SETTINGS";

        private static SharedPreference _instance;
        private readonly ISharedPreferences _preferences;

        private SharedPreference(Context context)
        {
            _preferences = context.GetSharedPreferences(PreferencesName, FileCreationMode.Private);
        }

        public static SharedPreference GetInstance(Context context)
        {
            if (_instance == null)
            {
                _instance = new SharedPreference(context.ApplicationContext ?? context);
            }
            return _instance;
        }

        /// <summary>
        /// The location permission request for geofencing was shown once.
        /// </summary>
        public bool ShowedGeofenceRequest
        {
            get { return _preferences.GetBoolean(ShowedGeofenceRequestKey, false); }
            set { _preferences.Edit().PutBoolean(ShowedGeofenceRequestKey, value).Apply(); }
        }

        /// <summary>
        /// The location permission request was made from the settings screen.
        /// </summary>
        public bool ShowedGeofenceRequestInSettings
        {
            get { return _preferences.GetBoolean(ShowedGeofenceRequestInSettingsKey, false); }
            set { _preferences.Edit().PutBoolean(ShowedGeofenceRequestInSettingsKey, value).Apply(); }
        }
    }
}
