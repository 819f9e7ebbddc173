// Stand-in of the Java.Lang binding types the app uses (no Java VM here: plain .NET objects).
namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject
    {
        public Object() { }
        public Object(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
        public System.IntPtr Handle => System.IntPtr.Zero;
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }
}
