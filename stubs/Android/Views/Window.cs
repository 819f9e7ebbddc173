// Stand-in of Android.Views window types (Window, IWindowManager, Display, keys, input modes): one window per activity or dialog, a fixed screen.
using System;
using Android.Content;

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128,
        Fullscreen = 1024,
        Secure = 8192
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        AdjustUnspecified = 0,
        StateUnchanged = 1,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        StateAlwaysVisible = 5,
        AdjustResize = 16,
        AdjustPan = 32,
        AdjustNothing = 48
    }

    /// <summary>The window of an activity or dialog: DecorView wraps the content view.</summary>
    public class Window : Java.Lang.Object
    {
        readonly Android.Widget.FrameLayout _decor;

        public Window(Context context)
        {
            Context = context;
            _decor = new Android.Widget.FrameLayout(context);
            _decor.WindowTokenOfDecor = new WindowToken();
        }

        sealed class WindowToken : Java.Lang.Object, Android.OS.IBinder
        {
        }

        public Context Context { get; }

        public View DecorView { get { return _decor; } }

        public WindowManagerFlags Flags { get; private set; }

        public SoftInput SoftInputMode { get; private set; }

        public IWindowManager WindowManager { get; } = new WindowManagerImpl();

        public View CurrentFocus { get { return _decor.FindFocus(); } }

        public void SetContentView(View view)
        {
            _decor.ClearFocusInTree();
            _decor.RemoveAllViews();
            if (view == null)
                return;
            // Android's ViewGroup.addView throws IllegalStateException for a view that already has
            // a parent, but this stub first takes the view out of its old parent, so a view still
            // attached elsewhere moves here without error.
            var parent = view.Parent as ViewGroup;
            if (parent != null)
                parent.RemoveView(view);
            _decor.AddView(view, new Android.Widget.FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public void SetContentView(int layoutResID)
        {
            SetContentView(LayoutInflater.From(Context).Inflate(layoutResID, _decor, false));
        }

        public View FindViewById(int id) { return _decor.FindViewById(id); }

        public void AddFlags(WindowManagerFlags flags) { Flags |= flags; }

        public void SetSoftInputMode(SoftInput mode) { SoftInputMode = mode; }

        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable drawable) { _decor.Background = drawable; }
    }

    public interface IWindowManager : Android.Runtime.IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    public class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public sealed class Display : Java.Lang.Object
    {
        internal Display() { }

        public int Width { get { return View.ScreenWidth; } }
        public int Height { get { return View.ScreenHeight; } }

        public void GetMetrics(Android.Util.DisplayMetrics outMetrics)
        {
            Android.Content.Res.ResourceTable.Current.DisplayMetrics.CopyTo(outMetrics);
        }
    }

    public enum Keycode
    {
        Unknown = 0,
        Home = 3,
        Back = 4,
        DpadUp = 19,
        DpadDown = 20,
        Enter = 66,
        Del = 67,
        Menu = 82,
        Search = 84
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
        Multiple = 2
    }

    public abstract class InputEvent : Java.Lang.Object
    {
    }

    public class KeyEvent : InputEvent
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message) { }
    }
}
