// Stand-in of the Java.Lang binding types the app uses (no Java VM here: plain .NET objects).
using System.Linq;

namespace Java.Lang
{
    public interface ICharSequence : Android.Runtime.IJavaObject
    {
        int Length();
        char CharAt(int index);
        string ToString();
    }

    public interface IRunnable : Android.Runtime.IJavaObject
    {
        void Run();
    }

    public class Object : Android.Runtime.IJavaObject
    {
        internal object boxed;

        public Object() { }
        public Object(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
        internal Object(object value) { boxed = value; }

        public System.IntPtr Handle => System.IntPtr.Zero;
        public Class Class => Class.FromType(GetType());

        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }

        public virtual bool Equals(Object obj) => Equals((object)obj);

        public override bool Equals(object obj)
        {
            if (boxed != null && obj is Object o && o.boxed != null)
                return boxed.Equals(o.boxed);
            return base.Equals(obj);
        }

        public override int GetHashCode() => boxed != null ? boxed.GetHashCode() : base.GetHashCode();

        public override string ToString() => boxed != null ? System.Convert.ToString(boxed, System.Globalization.CultureInfo.InvariantCulture) : GetType().FullName + "@" + base.GetHashCode().ToString("x");

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);

        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => System.Convert.ToInt32(value.boxed);

        // Wraps a .NET value the way a Java API hands it back (Bundle.Get, Field.Get).
        public static Object Box(object value)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return o;
                case string s: return new String(s);
                case int i: return new Integer(i);
                case bool b: return new Boolean(b);
                default: return new Object(value);
            }
        }

        internal object Unbox() => boxed ?? this;
    }

    public sealed class String : Object, ICharSequence
    {
        public String(string value) : base(value ?? "") { }
        public int Length() => ((string)boxed).Length;
        public char CharAt(int index) => ((string)boxed)[index];
    }

    public abstract class Number : Object
    {
        protected Number() { }
        internal Number(object value) : base(value) { }
        public virtual int IntValue() => System.Convert.ToInt32(boxed);
    }

    public sealed class Integer : Number
    {
        public Integer(int value) : base(value) { }
    }

    public sealed class Boolean : Object
    {
        internal Boolean(bool value) : base(value) { }
        public static Boolean True { get; } = new Boolean(true);
        public static Boolean False { get; } = new Boolean(false);
        public bool BooleanValue() => (bool)boxed;
    }

    public abstract class Enum : Object
    {
        protected Enum() { }
    }

    public sealed class Class : Object
    {
        static readonly System.Collections.Concurrent.ConcurrentDictionary<System.Type, Class> classes = new System.Collections.Concurrent.ConcurrentDictionary<System.Type, Class>();

        public System.Type Type { get; }

        Class(System.Type type) { Type = type; }

        public static Class FromType(System.Type type) => classes.GetOrAdd(type, t => new Class(t));

        public string SimpleName => Type.Name;
        public string Name => Type.FullName;

        // "android.os.Build" names the binding type Android.OS.Build; only the stand-in's own types can be found.
        public static Class ForName(string className)
        {
            var type = typeof(Object).Assembly.GetTypes().FirstOrDefault(t => string.Equals(t.FullName, className.Replace('$', '+'), System.StringComparison.OrdinalIgnoreCase));
            if (type == null)
                throw new ClassNotFoundException(className);
            return FromType(type);
        }

        public Reflect.Field GetField(string name)
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase;
            System.Reflection.MemberInfo member = (System.Reflection.MemberInfo)Type.GetField(name, flags) ?? Type.GetProperty(name, flags);
            if (member == null)
                throw new NoSuchFieldException(name);
            return new Reflect.Field(member);
        }

        public override string ToString() => "class " + Name;
    }

    public sealed class JavaSystem : Object
    {
        JavaSystem() { }

        public static long CurrentTimeMillis() => System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        public static string GetProperty(string key)
        {
            switch (key)
            {
                case "http.proxyHost":
                case "http.proxyPort":
                    return null;
                case "line.separator": return "\n";
                case "os.name": return "Linux";
                case "os.arch": return "aarch64";
                case "java.vm.version": return "2.1.0";
                case "user.home": return Android.Runtime.DeviceHost.DataDir;
                default: return null;
            }
        }
    }

    public class Runtime : Object
    {
        static readonly Runtime runtime = new Runtime();
        Runtime() { }

        public static Runtime GetRuntime() => runtime;

        public long TotalMemory() => System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
        public long MaxMemory() => System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
        public long FreeMemory() => System.Math.Max(0, System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes - System.GC.GetTotalMemory(false));

        // A plain phone: no shell tools beyond what every device has, so "which su" finds nothing.
        public Process Exec(string[] progArray)
        {
            if (progArray == null || progArray.Length == 0)
                throw new System.ArgumentException("empty command");
            var name = progArray[0];
            if (name == "/system/xbin/which" || name == "which")
                return new Process(System.Array.Empty<byte>());
            throw new Java.IO.IOException("Cannot run program \"" + name + "\": error=2, No such file or directory");
        }
    }

    public class Process : Object
    {
        readonly byte[] output;

        internal Process(byte[] output)
        {
            this.output = output;
        }

        public System.IO.Stream InputStream => new System.IO.MemoryStream(output, false);
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception cause) : base(message, cause) { }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, System.Exception cause) : base(message, cause) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException() { }
        public IllegalStateException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException() { }
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class ClassNotFoundException : Exception
    {
        public ClassNotFoundException(string message) : base(message) { }
    }

    public class NoSuchFieldException : Exception
    {
        public NoSuchFieldException(string message) : base(message) { }
    }

    public class Error : Throwable
    {
        public Error(string message) : base(message) { }
    }

    public class NoSuchMethodError : Error
    {
        public NoSuchMethodError(string message) : base(message) { }
    }
}

namespace Java.Lang
{
    public class NullPointerException : RuntimeException
    {
        public NullPointerException() { }
        public NullPointerException(string message) : base(message) { }
    }
}

namespace Java.Lang
{
    public class ClassCastException : RuntimeException
    {
        public ClassCastException(string message) : base(message) { }
    }
}

namespace Java.Lang
{
    public class SecurityException : RuntimeException
    {
        public SecurityException(string message) : base(message) { }
    }
}
