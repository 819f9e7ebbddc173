// Stand-in of Java.Security.SecureRandom (only passed as null to SSLContext.Init).
namespace Java.Security
{
    public class SecureRandom : Java.Lang.Object
    {
        public SecureRandom() { }
    }
}
