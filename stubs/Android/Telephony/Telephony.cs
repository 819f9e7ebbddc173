// Stand-in of Android.Telephony.TelephonyManager: one SIM of a plain phone; ids need READ_PHONE_STATE as on Android.
namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        internal TelephonyManager() { }

        static void Require()
        {
            if (Android.Runtime.DeviceHost.CheckPermission("android.permission.READ_PHONE_STATE") != Android.Content.PM.Permission.Granted)
                throw new Java.Lang.SecurityException("getDeviceId: Neither user " + 10000 + " nor current process has android.permission.READ_PHONE_STATE.");
        }

        public string DeviceId
        {
            get { Require(); return Android.Runtime.DeviceHost.Identity.Imei; }
        }

        public string SimSerialNumber
        {
            get { Require(); return Android.Runtime.DeviceHost.Identity.SimSerial; }
        }

        /// <summary>
        /// A fixed name in this stub; the library returns the name of the network operator the
        /// phone is registered on.
        /// </summary>
        public string NetworkOperatorName => "Standin Mobile";
    }
}
