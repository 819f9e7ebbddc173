// Stand-in of Android.Provider.Settings.Secure: the phone's ANDROID_ID.
namespace Android.Provider
{
    public sealed class Settings : Java.Lang.Object
    {
        Settings() { }

        public const string ActionWirelessSettings = "android.settings.WIRELESS_SETTINGS";

        public sealed class Secure : Java.Lang.Object
        {
            Secure() { }

            public const string AndroidId = "android_id";

            /// <summary>
            /// The resolver is ignored, and any name but AndroidId gives null, unlike Android,
            /// which looks the setting up.
            /// </summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name) =>
                name == AndroidId ? Android.Runtime.DeviceHost.Identity.AndroidId : null;
        }
    }
}
