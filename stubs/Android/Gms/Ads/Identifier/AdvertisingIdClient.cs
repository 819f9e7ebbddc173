// Stand-in of Android.Gms.Ads.Identifier.AdvertisingIdClient: the stand-in device has no advertising id, as a phone without Play ads.
using Android.Content;
using Android.Gms.Common;

namespace Android.Gms.Ads.Identifier
{
    public class AdvertisingIdClient : Java.Lang.Object
    {
        public static Info GetAdvertisingIdInfo(Context context)
        {
            throw new GooglePlayServicesNotAvailableException(ConnectionResult.ServiceMissing);
        }

        public sealed class Info : Java.Lang.Object
        {
            public Info(string advertisingId, bool limitAdTrackingEnabled)
            {
                Id = advertisingId;
                IsLimitAdTrackingEnabled = limitAdTrackingEnabled;
            }

            public string Id { get; }

            public bool IsLimitAdTrackingEnabled { get; }
        }
    }
}
