using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Frontend.Helpers;

namespace Frontend.Activities
{
    /// <summary>
    /// The launcher entry: starts the loading screen with the start flag and closes.
    /// </summary>
    [Activity(MainLauncher = true, NoHistory = true, Theme = "@style/SyveTorTheme.Launcher", ScreenOrientation = ScreenOrientation.Portrait)]
    public class StartApplication : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var intent = new Intent(this, typeof(StartActivity));
            intent.PutExtra(Consts.FlagStartApplication, true);
            StartActivity(intent);
            Finish();
        }
    }
}
