// Stand-in of Android.Manifest: the permission names the app checks and requests.
namespace Android
{
    public sealed class Manifest : Java.Lang.Object
    {
        Manifest() { }

        public sealed class Permission : Java.Lang.Object
        {
            Permission() { }

            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string GetAccounts = "android.permission.GET_ACCOUNTS";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
        }
    }
}
