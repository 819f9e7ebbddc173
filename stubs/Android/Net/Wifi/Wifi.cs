// Stand-in of Android.Net.Wifi: Wi-Fi is on and connected on the stand-in phone.
namespace Android.Net.Wifi
{
    public class WifiInfo : Java.Lang.Object
    {
        internal WifiInfo() { }

        // Since Android 6 apps get this fixed value instead of the real MAC.
        public string MacAddress => "02:00:00:00:00:00";
    }

    public class WifiManager : Java.Lang.Object
    {
        internal WifiManager() { }

        public bool IsWifiEnabled => Android.Runtime.DeviceHost.Online;
        public WifiInfo ConnectionInfo => new WifiInfo();
    }
}
