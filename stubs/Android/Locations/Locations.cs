// Stand-in of Android.Locations: location providers of a phone with GPS and network location on.
namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }

        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        /// <summary>
        /// A new location's time is now in this stub, unlike Android, where it starts at 0.
        /// </summary>
        public long Time { get; set; } = Java.Lang.JavaSystem.CurrentTimeMillis();
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        internal LocationManager() { }

        public bool IsProviderEnabled(string provider) => provider == GpsProvider || provider == NetworkProvider;

    }
}
