/*
 * Full-screen host for InviteFriendQrCodeFragment, which receives this activity's intent extras,
 * plus a single Done button that finishes the activity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using BackendLibrary.Utils.i18n;
using Frontend.Fragments;
using Android.Widget;
using Android.Support.V4.App;

namespace Frontend.Activities
{
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]			
    public class ShowQrCodeActivity : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.qr_code_full_screen_activity_layout);

            // Runs only on first creation; after recreation the fragment manager restores the
            // fragment, and adding it again would stack a second copy.
            if (bundle == null)
            {
                var f = InviteFriendQrCodeFragment.NewInstance(Intent.Extras);
                var t = SupportFragmentManager.BeginTransaction();
                t.Add(Resource.Id.qr_code_full_screen_activity_fragment_container, f);
                t.CommitAllowingStateLoss();
            }

            NavigationButtons.SetOneLongAccentButton(I18N.DONE, (sender, args) => Finish());
        }
    }
}
