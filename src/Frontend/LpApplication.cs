/*
 * Android application object that sets up the backend, logging, Facebook, TLS certificate checks,
 * Stripe and activity lifecycle tracking when the process starts, and registers geofences for the
 * backend's zones. The geofencing work is done in DoUpdateGeofenceZonesAndInitGeofencing, which
 * checks the permission, the backend flag and the location providers, builds up to 100 geofences
 * and creates a GoogleApiClient on first use. If the client is not connected, it starts connecting
 * and returns. OnConnected then calls the same method again, which removes and re-adds the
 * geofences through one cached PendingIntent. The class is itself the connection and result
 * callback for these calls.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.LogFolder;
using Frontend.Activities;
using Frontend.Utils.Activitylifecyclecallbackscompat;
using Stripe;
using Utils;
using Xamarin.Facebook;
using Permission = Android.Content.PM.Permission;

namespace Frontend
{
    [Application(Debuggable = false, Icon = "@drawable/ic_")]
    public class LpApplication : MultiDexApplication, GoogleApiClient.IOnConnectionFailedListener,
        GoogleApiClient.IConnectionCallbacks, IResultCallback
    {
        private Helpers.MyCrashMangerListener _crashMangerListener;
        /// <summary>
        /// Kept after first creation so the removal and the addition of geofences go through the
        /// same intent.
        /// </summary>
        private PendingIntent _mGeofencePendingIntent;
        /// <summary>
        /// Created once and reused by later geofence updates, so a connection made earlier is not
        /// rebuilt.
        /// </summary>
        private GoogleApiClient _mGoogleApiClient;

        /// <summary>
        /// Xamarin needs this constructor to wrap an instance that the Java side creates.
        /// </summary>
        protected LpApplication(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            var config = new LpPlatformConfiguration();

            // Runs on the thread pool, so backend initialisation goes ahead without waiting for
            // the ad info.
            System.Threading.Tasks.Task.Run(() => config.AdInfoInitiate(Context));

            // init backend
            LpBackend.Initialize(config, new LpFrontend());

            // Each SDK setup has its own try block, so one failure is logged and the remaining
            // setup steps still run.
            try
            {
                LpLogger.InitCrashAnalytics();
            }
            catch (Exception e)
            {
                BackendLibrary.LogFolder.LpLogger.LOG_E("Cannot init Insights", e);
            }

            try
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Gingerbread)
                {
                    FacebookSdk.SdkInitialize(ApplicationContext);
                }
            }
            catch (Exception e)
            {
                BackendLibrary.LogFolder.LpLogger.LOG_E("Cannot init facebook sdk", e);
            }

            try
            {
                // Accepts a server certificate only when there are no SSL policy errors; += adds
                // this check alongside any handlers already attached.
                ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) =>
                    sslPolicyErrors == SslPolicyErrors.None;
            }
            catch (Exception exception)
            {
                BackendLibrary.LogFolder.LpLogger.LOG_W("ServicePointManager.ServerCertificateValidationCallback exception", exception);
            }

            StripeClient.DefaultPublishableKey = "pk_test_1234-YOUR-KEY-HERE";
            // Stored statically on LpFrontend so other code can reach the same listener that is
            // registered here for this application.
            LpFrontend.ActivityLifeCycleListener = new ActivityLifeCycleListener();
            ActivityLifeCycleCompat.RegisterActivityLifecycleCallbacks(this, LpFrontend.ActivityLifeCycleListener);
        }

        public static void UpdateGeofenceZonesAndInitGeofencing()
        {
            Activity activity = LpFrontend.Context as Activity;
            if (activity != null)
            {
                // Moves the work to the UI thread of the current activity; when LpFrontend.Context
                // is not an Activity, no update happens.
                activity.RunOnUiThread(() =>
                {
                    (Context as LpApplication).DoUpdateGeofenceZonesAndInitGeofencing();
                });
            }
        }

        public void DoUpdateGeofenceZonesAndInitGeofencing()
        {
            // Any exception in the steps below is logged, and the geofences already registered are
            // left as they were.
            try
            {
                if (ContextCompat.CheckSelfPermission(Context, Android.Manifest.Permission.AccessFineLocation) !=
                    Permission.Granted)
                {
                    return; // has no location access permission
                }

                // stop here if geofencing is not enabled
                if (!LpBackend.Instance.IsGeofencingEnabled())
                {
                    return;
                }

                var locationManager = (LocationManager)Context.GetSystemService(LocationService);
                // gps is off, nothing to do
                var gpsIsProvider = locationManager.IsProviderEnabled(LocationManager.GpsProvider);
                var networkIsProvider = locationManager.IsProviderEnabled(LocationManager.NetworkProvider);
                // Either provider is enough to continue; only when both are disabled is the update
                // skipped.
                if (!gpsIsProvider && !networkIsProvider)
                {
                    LpLogger.LOG_W("Geofence is off");
                    return;
                }


                var listForGeofences = new List<IGeofence>();
                // Zones past the first 100 in enumeration order are dropped from the list.
                foreach (var zone in Engine.GeofencingModule.GeofenceZones)
                {
                    if (listForGeofences.Count >= 100) // 100 is a max number of geofences for one application
                    {
                        break; //don't add more
                    }

                    // Each zone becomes an enter-only circular fence that never expires, with its
                    // Id as the request id.
                    IGeofence geofence = new GeofenceBuilder()
                        .SetRequestId(zone.Id.ToString())
                        .SetCircularRegion(
                            zone.Latitude,
                            zone.Longitude,
                            zone.Radius
                        )
                        .SetExpirationDuration(Geofence.NeverExpire)
                        .SetTransitionTypes(Geofence.GeofenceTransitionEnter)
                        .Build();
                    listForGeofences.Add(geofence);
                }


                if (_mGoogleApiClient == null)
                {
                    _mGoogleApiClient = new GoogleApiClient.Builder(this)
                        .AddConnectionCallbacks(this)
                        .AddOnConnectionFailedListener(this)
                        .AddApi(LocationServices.API) //for geofencing
                        .Build()
                        ;
                }

                // The list built above is thrown away on this path; OnConnected calls this method
                // again, which rebuilds it.
                if (!_mGoogleApiClient.IsConnected)
                {
                    // apiClient connects asynchronously, update geofencing on its Connect callback
                    _mGoogleApiClient.Connect();
                    // wait for onConnected response
                    return;
                }

                // Removing by the cached intent clears the fences registered earlier, so repeated
                // updates replace the set instead of adding to it.
                LocationServices.GeofencingApi
                    .RemoveGeofences(
                        _mGoogleApiClient,
                        GetGeofencePendingIntent()
                    ).SetResultCallback(this);
                LocationServices.GeofencingApi.AddGeofences(
                    _mGoogleApiClient,
                    GetGeofencingRequest(listForGeofences),
                    GetGeofencePendingIntent() // specify the same intent
                ).SetResultCallback(this);
            }
            catch (Exception exception)
            {
                LpLogger.LOG_E("Can't update or init geofences cause of Exception.", exception);
            }
        }

        /** Helper methods*/

        // build geofencingRequest that you want to monitor
        private GeofencingRequest GetGeofencingRequest(List<IGeofence> geofences)
        {
            GeofencingRequest.Builder builder = new GeofencingRequest.Builder();
            // specify geofencing initiating trigger that is triggered if the user is already in the geofence
            builder.SetInitialTrigger(GeofencingRequest.InitialTriggerEnter);
            builder.AddGeofences(geofences); // specify set of geofences
            return builder.Build();
        }

        // specify intent that is triggered if specified geofencing transitions occur
        private PendingIntent GetGeofencePendingIntent()
        {
            // use pending intent if we already have one
            if (_mGeofencePendingIntent != null)
            {
                return _mGeofencePendingIntent;
            }
            
            Intent intent = new Intent(this, typeof(GeofenceTransitionsIntentService));
            // Request code 0 with UpdateCurrent makes the system reuse a matching pending intent
            // it already holds, so an intent made after a process restart still matches the one
            // the fences were registered with.
            _mGeofencePendingIntent = PendingIntent.GetService(this, 0, intent, PendingIntentFlags.UpdateCurrent);
            return _mGeofencePendingIntent;
        }


        public void OnConnectionFailed(ConnectionResult result)
        {
            // Only logs the error; nothing retries, so geofences stay unregistered until another
            // update call.
            LpLogger.LOG_W("Connection to google play services failed. Error code: " + result.ErrorCode
                           + ". Error message: " + result.ErrorMessage);
        }

        public void OnConnected(Bundle connectionHint)
        {
            // The client is connected now, so this second pass reaches the remove and add calls.
            DoUpdateGeofenceZonesAndInitGeofencing();
        }

        public void OnConnectionSuspended(int cause)
        {
        }

        public void OnResult(Java.Lang.Object result)
        {
            // Both the removal and the addition report here, so this message appears twice for
            // each update.
            LpLogger.LOG_I("Added geofences with result " + result);
        }
    }
}
