// Stand-in of HockeyApp.Android.CrashManagerListener: the app's crash-report settings; nothing on the device reports crashes.
namespace HockeyApp.Android
{
    public class CrashManagerListener : Java.Lang.Object
    {
        public virtual bool ShouldAutoUploadCrashes()
        {
            return false;
        }

        public virtual bool OnCrashesFound()
        {
            return false;
        }

        public virtual string UserID => null;
    }
}
