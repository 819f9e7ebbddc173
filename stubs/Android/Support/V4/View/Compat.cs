// Stand-in of Android.Support.V4.View.GravityCompat, MenuItemCompat and ViewCompat: thin forwards to the stand-in views.
using Android.Content.Res;
using Android.Views;

namespace Android.Support.V4.View
{
    public sealed class GravityCompat : Java.Lang.Object
    {
        public const int Start = 8388611;
        public const int End = 8388613;
    }

    public class MenuItemCompat : Java.Lang.Object
    {
        public static Android.Views.View GetActionView(IMenuItem item)
        {
            return item.ActionView;
        }
    }

    public class ViewCompat : Java.Lang.Object
    {
        // A tint only changes how the background is drawn, and nothing is drawn on the device.
        public static void SetBackgroundTintList(Android.Views.View view, ColorStateList tintList)
        {
        }
    }
}
