// Stand-in of Android.Text.Method: key listeners, movement and transformation methods of a TextView.
using System.Linq;

namespace Android.Text.Method
{
    /// <summary>
    /// No members in this stub, unlike the library's interface, which declares the key handling
    /// methods.
    /// </summary>
    public interface IKeyListener : Android.Runtime.IJavaObject
    {
    }

    public interface IMovementMethod : Android.Runtime.IJavaObject
    {
    }

    public interface ITransformationMethod : Android.Runtime.IJavaObject
    {
    }

    /// <summary>Accepts only the given characters when text is typed.</summary>
    public class DigitsKeyListener : Java.Lang.Object, IKeyListener
    {
        readonly string _accepted;

        DigitsKeyListener(string accepted) { _accepted = accepted; }

        public static DigitsKeyListener GetInstance(string accepted) { return new DigitsKeyListener(accepted ?? ""); }

        internal string Filter(string typed)
        {
            return new string((typed ?? "").Where(c => _accepted.IndexOf(c) >= 0).ToArray());
        }
    }

    public abstract class BaseMovementMethod : Java.Lang.Object, IMovementMethod
    {
    }

    public class ScrollingMovementMethod : BaseMovementMethod
    {
    }

    public class LinkMovementMethod : ScrollingMovementMethod
    {
        public LinkMovementMethod() { }

        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }

    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }
}
