// Stand-in of Android.App.Activity, Application and Dialog: run by the stand-in device's main looper.
namespace Android.App
{
    public class Activity : Android.Views.ContextThemeWrapper
    {
        public Activity() { }
    }

    public class Application : Android.Content.ContextWrapper
    {
        public Application() { }
        public Application(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class Dialog : Java.Lang.Object
    {
        public Dialog(Android.Content.Context context) { }
    }
}
