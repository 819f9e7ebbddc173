// Stand-in of Android.Views.InputMethods: IME action codes and the input method manager (the soft keyboard is a flag).
namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
        Previous = 7
    }

    [System.Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2
    }

    public sealed class InputMethodManager : Java.Lang.Object
    {
        InputMethodManager() { }

        /// <summary>The one manager Context.GetSystemService(InputMethodService) hands out.</summary>
        internal static readonly InputMethodManager Instance = new InputMethodManager();

        internal bool KeyboardShown { get; private set; }

        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            if (windowToken == null)
                return false;
            bool was = KeyboardShown;
            KeyboardShown = false;
            return was;
        }
    }
}
