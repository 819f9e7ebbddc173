/*
 * Launcher activity shown while the app loads. OnStart acts on whichever intent flag is set: it
 * starts the backend, closes it, or handles a restart, and with no flag it closes the backend.
 * Back presses, leaving the app, and resuming while the screen type is already the main screen all
 * go through OnBackPressed. That method closes the backend unless the prevent-quit dialog is
 * showing. The loading progress bar is updated through OnProgressBarUpdated.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Gms.Common;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.Blackbox;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.LogFolder;
using Com.Appsflyer;
using Frontend.Helpers;

namespace Frontend.Activities
{
    [Activity(Theme = "@style/SyveTorTheme.Launcher", ScreenOrientation = ScreenOrientation.Portrait)]
    public class StartActivity : BaseActivity
    {
        ProgressBar _progressBar;

        protected override void OnCreate(Bundle sis)
        {
            base.OnCreate(sis);
            
            LpFrontend.CurrentScreenType = ApplicationScreenType.LoadingScreen;

            SetContentView(Resource.Layout.loading_screen);

            // Keeps the display on while this loading screen is visible.
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);
            SupportActionBar.Hide();

            _progressBar = (ProgressBar)FindViewById(Resource.Id.progressBar);
        }

        /// <summary>
        /// Flags are checked in order: start, exit, restart, then the prevent-quit dialog. With
        /// none of them set, the backend is closed and this activity finishes.
        /// </summary>
        protected override async void OnStart()
        {
            LpFrontend.LogTasksAndBackStackStatistics(this, "OnStart()");
            Android.Util.Log.Error("[IPL]", "StartActivity - OnStart()");

            base.OnStart();

            try
            {
                //LoadingApplication
                if (Intent.GetBooleanExtra("FLAG_START_APPLICATION", false))
                {
                    // An engine still running from before is closed before a fresh start.
                    if (LpBackend.IsEngineRunning())
                    {
                        Android.Util.Log.Error("[IPL]", "Ololo Engine still running!");
                        LpBackend.Instance.OnApplicationClosed();
                    }

                    Android.Util.Log.Error("[IPL]", "FlagStartApplication ");
                    // Each flag is removed once handled, so a later OnStart on the same intent
                    // does not repeat the action.
                    Intent.RemoveExtra("FLAG_START_APPLICATION");
                    CancellUnwatchedNotifications();
                    // Tracking starts only when a developer key is configured.
                    if (!string.IsNullOrEmpty(GoogleAnalyticas.AppsFlyerDeveloperKey))
                    {
                        AppsFlyerLib.Instance.StartTracking(Application, GoogleAnalyticas.AppsFlyerDeveloperKey);
                        AppsFlyerLib.Instance.TrackAppLaunch(this, "");
                    }

                    LpBackend.Instance.OnApplicationStarted();

                    // Geofencing needs Google Play Services; without them only a warning is
                    // logged.
                    var isGooglePlayServicesAvailable = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this) == ConnectionResult.Success;

                    if (isGooglePlayServicesAvailable)
                    {
                        LpApplication.UpdateGeofenceZonesAndInitGeofencing();
                    }
                    else
                    {
                        LpLogger.LOG_W("Can't init or update geofence zones, because Google Play Services are not available.", null, null);
                    }
                }
                else if (Intent.GetBooleanExtra("FLAG_EXIT_APPLICATION", false))
                {
                    Android.Util.Log.Error("[IPL]", "FlagExitApplication ");
                    Intent.RemoveExtra("FLAG_EXIT_APPLICATION");
                    // if app must exit
                    
                    LpBackend.Instance.OnApplicationClosed();
                    Finish();
                }
                else if (Intent.GetBooleanExtra("FLAG_RESTART_APPLICATION", false))
                {
                    // A restart only cancels notifications here; the backend is neither started
                    // nor closed.
                    Android.Util.Log.Error("[IPL]", "FlagRestartApplication ");
                    Intent.RemoveExtra("FLAG_RESTART_APPLICATION");
                    // if app must restart
                    
                    CancellUnwatchedNotifications();
                }
                else if (PreventQuitingOnMinimazeDailogIsShowingNow)
                {
                    Android.Util.Log.Error("[IPL]", "PreventQuitingOnMinimazeDailogIsShowingNow ");
                }
                else
                {
                    LpBackend.Instance.OnApplicationClosed();
                    Finish();
                }
            }
            catch (Exception ex)
            {
                // Any exception from the branches above goes to the app's unhandled exception
                // handler instead of escaping this async void method.
                LpUnhandledExceptionHandler.StartLpUnhandledExceptionHandler(null, ex.Source, ex.ToString());
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false keeps the options menu from being shown.
            return false;
        }

        /// <summary>
        /// Empty override, so the loading screen sets up no navigation.
        /// </summary>
        protected override void InitNavigation()
        {
        }

        protected override void OnResume()
        {
            // If the screen type already says main screen, the back path runs before
            // base.OnResume.
            if (LpFrontend.CurrentScreenType == ApplicationScreenType.MainScreen)
            {
                OnBackPressed();
            }

            base.OnResume();
        }

        protected override void OnProgressBarUpdated(int progressValue)
        {
            // Skips the update while _progressBar has not been assigned.
            if (_progressBar != null)
            {
                _progressBar.Progress = progressValue;
            }
        }

        public override void OnBackPressed()
        {
           
            // While the prevent-quit dialog is showing, back is ignored entirely.
            if (!PreventQuitingOnMinimazeDailogIsShowingNow)
            {
                LpBackend.Instance.OnApplicationClosed();

                base.OnBackPressed();
            }
        }

        protected override void OnUserLeaveHint()
        {
            // Leaving through Home or a similar action takes the same close path as back.
            OnBackPressed();
        }

        protected override void OnNewIntent(Intent intent)
        {
            // The activity's Intent is not replaced, so OnStart keeps reading the flags of the
            // original intent.
            base.OnNewIntent(intent);
            
        }
    }
}
