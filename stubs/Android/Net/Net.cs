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
