// Stand-in of Android.Views.View, ViewGroup and ContextThemeWrapper: a plain view tree in memory.
namespace Android.Views
{
    public class ContextThemeWrapper : Android.Content.ContextWrapper
    {
        public ContextThemeWrapper() { }
    }

    public class View : Java.Lang.Object
    {
        public View(Android.Content.Context context) { }
    }

    public abstract class ViewGroup : View
    {
        protected ViewGroup(Android.Content.Context context) : base(context) { }
    }
}
