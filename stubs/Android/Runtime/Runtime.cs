// Stand-in of Android.Runtime (Xamarin's JNI glue): handles mean nothing on the stand-in device.
namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    public interface IJavaObject : System.IDisposable
    {
        System.IntPtr Handle { get; }
    }
}
