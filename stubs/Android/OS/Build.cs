// Stand-in of Android.OS.Build: the values of a plain phone (Android 7.0, API 24), not an emulator, not rooted.
namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Base = 1,
        Gingerbread = 9,
        GingerbreadMr1 = 10,
        Honeycomb = 11,
        IceCreamSandwich = 14,
        IceCreamSandwichMr1 = 15,
        JellyBean = 16,
        JellyBeanMr1 = 17,
        JellyBeanMr2 = 18,
        Kitkat = 19,
        KitkatWatch = 20,
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
    }

    public class Build : Java.Lang.Object
    {
        Build() { }

        public static string Brand => "standin";
        public static string Manufacturer => "Standin";
        public static string Model => "Standin Phone 1";
        public static string Device => "standin1";
        public static string Product => "standin1";
        public static string Board => "standin";
        public static string Hardware => "standin";
        public static string Tags => "release-keys";
        public static string Fingerprint => Brand + "/" + Product + "/" + Device + ":" + VERSION.Release + "/NRD90M/1:user/" + Tags;
        public static string CpuAbi => "arm64-v8a";
        public static string Serial => Android.Runtime.DeviceHost.Identity.Serial;

        public class VERSION : Java.Lang.Object
        {
            VERSION() { }

            public static BuildVersionCodes SdkInt => BuildVersionCodes.N;
            public static string Release => "7.0";
        }
    }
}
