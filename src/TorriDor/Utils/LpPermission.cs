/*
 * Permissions passed to IFrontend.DoWithPermissionCheck: phone state, location and accounts.
 */
using Android.Content.PM;
using Android;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using static Android.Manifest;
using Android.Runtime;

namespace TorriDor.Utils
{
    public enum LpPermission
    {
        PhoneState,
        Location,
        Accounts
    }

}
