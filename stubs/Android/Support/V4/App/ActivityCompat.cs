// Stand-in of Android.Support.V4.App.ActivityCompat: permission requests go to the stand-in Activity, which the device answers from its permission state.
using Android.Support.V4.Content;

namespace Android.Support.V4.App
{
    public class ActivityCompat : ContextCompat
    {
        protected ActivityCompat()
        {
        }

        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission)
        {
            return activity.ShouldShowRequestPermissionRationale(permission);
        }

        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
            activity.RequestPermissions(permissions, requestCode);
        }
    }
}
