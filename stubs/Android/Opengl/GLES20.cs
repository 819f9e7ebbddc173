// Stand-in of Android.Opengl.GLES20: the stand-in device has no GL context, so queries answer null as outside a GL thread.
namespace Android.Opengl
{
    public class GLES20 : Java.Lang.Object
    {
        public const int GlRenderer = 7937;

        public static string GlGetString(int name) { return null; }
    }
}
