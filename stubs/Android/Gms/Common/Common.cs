// Stand-in of Android.Gms.Common: Google Play services are always present and up to date on the stand-in device.
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Gms.Common
{
    public sealed class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;

        public ConnectionResult(int statusCode) : this(statusCode, null)
        {
        }

        public ConnectionResult(int statusCode, string message)
        {
            ErrorCode = statusCode;
            ErrorMessage = message;
        }

        public int ErrorCode { get; }

        public string ErrorMessage { get; }

        // Nothing on the stand-in device can resolve a failure.
        public bool HasResolution => false;

        public void StartResolutionForResult(Activity activity, int requestCode)
        {
        }

        public override string ToString()
        {
            return "ConnectionResult{statusCode=" + ErrorCode + ", message=" + ErrorMessage + "}";
        }
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        private GoogleApiAvailability()
        {
        }

        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context)
        {
            // The context is ignored and Success is always returned, while the real check inspects
            // the device and can return codes such as ServiceMissing.
            return ConnectionResult.Success;
        }
    }

    public class GooglePlayServicesNotAvailableException : Java.Lang.Exception
    {
        public GooglePlayServicesNotAvailableException(int errorCode) : base("Google Play services not available, error " + errorCode)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }

    public class SupportErrorDialogFragment : Android.Support.V4.App.DialogFragment
    {
        public SupportErrorDialogFragment()
        {
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            int errorCode = Arguments != null ? Arguments.GetInt("dialog_error") : 0;
            return new Android.Support.V7.App.AlertDialog.Builder(Activity)
                .SetMessage("Google Play services error " + errorCode)
                .SetPositiveButton("OK", null)
                .Create();
        }
    }
}
