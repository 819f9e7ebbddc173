/*
 * Opens a web view screen. It places a WebViewDialogFragment, shown inline rather than as a
 * dialog, in the content frame and passes the activity's intent extras to it as arguments. The
 * parent declarations point up-navigation at the main screen.
 */
using Android.App;
using Android.OS;
using Frontend.Fragments;
using Frontend;
using Android.Widget;
using Android.Content.PM;

namespace com.syvetor.partner.fenlenex.Screens
{
	[Activity(Theme = "@style/WebViewTheme",
					  LaunchMode = LaunchMode.SingleTop,
					  ScreenOrientation=ScreenOrientation.Portrait,
						ParentActivity = typeof(Frontend.Activities.MainScreenActivity))]
	[MetaData("android.support.PARENT_ACTIVITY", Value = "frontend.activities.MainScreenActivity")]
	public class WebViewActivity : BaseActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.fragment_dialog_webview);

			FrameLayout content = FindViewById<FrameLayout>(Resource.Id.content);
			Bundle arguments = Intent.Extras;

			// A null bundle means first creation; after recreation the fragment manager restores
			// the fragment itself, so adding it again would stack a second copy. An intent without
			// extras leaves the frame empty.
			if (content != null && arguments != null && bundle == null)
			{
				WebViewDialogFragment dialogFragment = new WebViewDialogFragment()
				{
					ShowsDialog = false,
					Arguments = arguments,
				};
				SupportFragmentManager.BeginTransaction().Add(Resource.Id.content, dialogFragment).Commit();
			}
		}
	}
}
