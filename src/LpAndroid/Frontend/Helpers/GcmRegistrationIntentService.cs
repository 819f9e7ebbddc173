/*
 * Gets the GCM registration token on the IntentService worker thread and passes it to the backend.
 * A static lock serializes concurrent fetches. Failures are only logged. DeleteToken revokes the
 * token on a new thread and ignores any error.
 */
using Android.App;
using Android.Content;
using Android.Gms.Gcm;
using Android.Gms.Iid;
using Android.OS;
using BackendLibrary;
using Frontend;
using System;
using BackendLibrary.LogFolder;
using System.Threading;

namespace LpAndroid.Frontend.Helpers
{

    [Service(Exported = false)]
    public class GcmRegistrationIntentService : IntentService
    {
        /// <summary>
        /// The lock is static, so token fetches are serialized across every instance of the
        /// service.
        /// </summary>
        static object locker = new object();

        public const string SenderId = "YOUR_GCM_SENDER_ID";

        public GcmRegistrationIntentService() : base("RegistrationIntentService") { }

        protected override void OnHandleIntent(Intent intent)
        {
            try
            {
                lock (locker)
                {
                    var instanceID = InstanceID.GetInstance (this);
                    // GetToken is a blocking network call, which is acceptable here because
                    // OnHandleIntent does not run on the UI thread.
                    var token = instanceID.GetToken(SenderId, GoogleCloudMessaging.InstanceIdScope, null);

                    LpLogger.LOG_D("geted new device Token");

                    SendRegistrationToAppServer(token);
                }
            }
            catch (Exception ex)
            {
                LpLogger.LOG_E("Failed to get GCM registration token. ", ex);
            }
        }

        void SendRegistrationToAppServer(string token)
        {
            LpBackend.Instance.SetDeviceToken(token);
        }

        public static void DeleteToken(Context context)
        {

            // The deletion also blocks on the network, so it runs on its own thread and the
            // caller, which may be the UI thread, returns at once.
            new Thread(new ThreadStart(() =>
                {
                    try
                    {
                        var instanceID = InstanceID.GetInstance(context);
                        instanceID.DeleteToken(SenderId, GoogleCloudMessaging.InstanceIdScope);
                        LpLogger.LOG_W("device Token was deleted");
                    }
                    catch (Exception)
                    {
                    }
                })).Start();
        }
    }
}
