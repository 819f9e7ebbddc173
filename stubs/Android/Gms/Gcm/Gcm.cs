// Stand-in of Android.Gms.Gcm: a push reaches the app's GcmListenerService as a started service whose intent extras are the message data.
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Gms.Gcm
{
    public class GoogleCloudMessaging : Java.Lang.Object
    {
        public const string InstanceIdScope = "GCM";
    }

    public abstract class GcmListenerService : Service
    {
        protected GcmListenerService()
        {
        }

        public virtual void OnMessageReceived(string from, Bundle data)
        {
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // Only plain receive intents reach OnMessageReceived; the real service's other
            // callbacks, such as OnDeletedMessages or OnMessageSent, never run in this stub.
            if (intent == null || intent.Action != "com.google.android.c2dm.intent.RECEIVE")
            {
                StopSelf(startId);
                return StartCommandResult.NotSticky;
            }
            var from = intent.GetStringExtra("from");
            var data = intent.Extras;
            Android.Runtime.DeviceHost.WorkerStarted();
            Task.Run(() =>
            {
                try
                {
                    OnMessageReceived(from, data);
                }
                catch (System.Exception e)
                {
                    Android.Runtime.DeviceHost.ReportCrash(e);
                }
                finally
                {
                    Android.Runtime.DeviceHost.WorkerEnded();
                    StopSelf(startId);
                }
            });
            return StartCommandResult.NotSticky;
        }
    }
}
