// Stand-in of Android.Net: Uri parsing and the connectivity of a phone on Wi-Fi (DeviceHost.Online switches it off).
namespace Android.Net
{
    public enum ConnectivityType
    {
        Mobile = 0,
        Wifi = 1,
    }

    public abstract class Uri : Java.Lang.Object
    {
        public static Uri Parse(string uriString) => new StringUri(uriString);

        public abstract string Scheme { get; }
        public abstract string Host { get; }
        public abstract string Path { get; }
        public abstract string Query { get; }
        public abstract string GetQueryParameter(string key);

        sealed class StringUri : Uri
        {
            readonly string value;
            readonly System.Uri parsed;

            public StringUri(string value)
            {
                this.value = value ?? throw new Java.Lang.NullPointerException("uriString");
                System.Uri.TryCreate(value, System.UriKind.Absolute, out parsed);
            }

            public override string Scheme
            {
                get
                {
                    int colon = value.IndexOf(':');
                    int slash = value.IndexOf('/');
                    return colon > 0 && (slash < 0 || colon < slash) ? value.Substring(0, colon) : null;
                }
            }

            public override string Host => parsed != null && parsed.HostNameType != System.UriHostNameType.Unknown ? parsed.Host : null;
            public override string Path => parsed?.AbsolutePath;
            public override string Query => parsed == null || parsed.Query.Length == 0 ? null : System.Uri.UnescapeDataString(parsed.Query.Substring(1));

            public override string GetQueryParameter(string key)
            {
                if (parsed == null || parsed.Query.Length < 2)
                    return null;
                foreach (var pair in parsed.Query.Substring(1).Split('&'))
                {
                    var i = pair.IndexOf('=');
                    var k = System.Uri.UnescapeDataString(i < 0 ? pair : pair.Substring(0, i));
                    if (k == key)
                        return i < 0 ? "" : System.Uri.UnescapeDataString(pair.Substring(i + 1).Replace('+', ' '));
                }
                return null;
            }

            public override string ToString() => value;
            public override bool Equals(object obj) => obj is StringUri u && u.value == value;
            public override int GetHashCode() => value.GetHashCode();
        }
    }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(ConnectivityType type, bool connected)
        {
            Type = type;
            IsConnected = connected;
        }

        public ConnectivityType Type { get; }
        public bool IsConnected { get; }
        public bool IsConnectedOrConnecting => IsConnected;
        public bool IsAvailable => IsConnected;
        public string TypeName => Type == ConnectivityType.Wifi ? "WIFI" : "MOBILE";
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";

        internal ConnectivityManager() { }

        public NetworkInfo ActiveNetworkInfo => Android.Runtime.DeviceHost.Online ? new NetworkInfo(ConnectivityType.Wifi, true) : null;

        public NetworkInfo GetNetworkInfo(ConnectivityType networkType) =>
            new NetworkInfo(networkType, networkType == ConnectivityType.Wifi && Android.Runtime.DeviceHost.Online);
    }

    public sealed class Proxy : Java.Lang.Object
    {
        Proxy() { }

        // The phone's Wi-Fi has no proxy.
        public static string GetHost(Android.Content.Context ctx) => null;
        public static int GetPort(Android.Content.Context ctx) => -1;
    }
}
