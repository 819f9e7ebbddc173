// Stand-in of Android.Runtime (Xamarin's JNI glue): handles mean nothing on the stand-in device, and there is no Java class to call.
namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    public interface IJavaObject : System.IDisposable
    {
        System.IntPtr Handle { get; }
    }

    [System.AttributeUsage(System.AttributeTargets.Parameter | System.AttributeTargets.ReturnValue | System.AttributeTargets.Property | System.AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : System.Attribute
    {
    }

    public static class Extensions
    {
        // No Java peers here: a cast is a .NET cast.
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
        {
            if (instance == null)
                return null;
            return instance as TResult ?? throw new System.InvalidCastException("Unable to convert instance of type '" + instance.GetType().FullName + "' to type '" + typeof(TResult).FullName + "'.");
        }
    }

    public static class ResourceIdManager
    {
        // The designer's ids are the final values on the stand-in device: nothing to update.
        public static void UpdateIdValues() { }
    }

    public struct JValue
    {
        public JValue(int value) { Value = value; }
        public JValue(long value) { Value = value; }
        public JValue(bool value) { Value = value ? 1 : 0; }
        internal long Value { get; }
    }

    // There is no Java VM on the stand-in device: classes can be named, but no Java method exists to be called.
    public static class JNIEnv
    {
        public static System.IntPtr FindClass(string classname) => new System.IntPtr(classname.GetHashCode() | 1);

        public static System.IntPtr GetMethodID(System.IntPtr kls, string name, string signature) =>
            throw new Java.Lang.NoSuchMethodError("no non-static method \"" + name + signature + "\"");

        public static System.IntPtr CallObjectMethod(System.IntPtr jobject, System.IntPtr jmethod, params JValue[] parms) =>
            throw new Java.Lang.NoSuchMethodError("no method " + jmethod);

        public static string GetString(System.IntPtr value, JniHandleOwnership transfer) => null;
    }
}
