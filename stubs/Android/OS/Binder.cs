// Stand-in of Android.OS.IBinder (services here are never bound).
namespace Android.OS
{
    public interface IBinder : Android.Runtime.IJavaObject
    {
    }
}
