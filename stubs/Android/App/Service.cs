// Stand-in of Android.App.Service and IntentService: one instance per service class, started by the device; IntentService works on its own thread.
using System.Collections.Generic;
using Android.Content;

namespace Android.App
{
    public enum StartCommandResult
    {
        StickyCompatibility = 0,
        Sticky = 1,
        NotSticky = 2,
        RedeliverIntent = 3,
    }

    [System.Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2,
    }

    public abstract class Service : ContextWrapper
    {
        protected Service() { }
        protected Service(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        internal void Attach(Application app)
        {
            AttachBase(app.BaseContext);
            Application = app;
        }

        public Application Application { get; private set; }
        public override Context ApplicationContext => Application ?? base.ApplicationContext;

        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public virtual void OnDestroy() { }
        public abstract Android.OS.IBinder OnBind(Intent intent);

        public void StopSelf(int startId) => Android.Runtime.DeviceHost.Post(() => AppRuntime.StopService(GetType(), startId));
    }

    public abstract class IntentService : Service
    {
        readonly string name;
        readonly Queue<KeyValuePair<Intent, int>> queue = new Queue<KeyValuePair<Intent, int>>();
        bool working;

        protected IntentService() : this("IntentService") { }
        protected IntentService(string name) { this.name = name; }
        protected IntentService(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { name = "IntentService"; }

        protected abstract void OnHandleIntent(Intent intent);

        public override Android.OS.IBinder OnBind(Intent intent) => null;

        // Intents are handled one after another on the service's worker thread; the service stops itself when the last is done.
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            lock (queue)
            {
                queue.Enqueue(new KeyValuePair<Intent, int>(intent, startId));
                // The worker thread is started only when a start command arrives with no worker
                // running, and it ends once the queue is empty; Android's IntentService starts one
                // looper thread in OnCreate and keeps it until OnDestroy.
                if (!working)
                {
                    working = true;
                    Android.Runtime.DeviceHost.WorkerStarted();
                    new System.Threading.Thread(Work) { Name = "IntentService[" + name + "]", IsBackground = true }.Start();
                }
            }
            return StartCommandResult.NotSticky;
        }

        void Work()
        {
            try
            {
                while (true)
                {
                    KeyValuePair<Intent, int> next;
                    lock (queue)
                    {
                        if (queue.Count == 0)
                        {
                            working = false;
                            return;
                        }
                        next = queue.Dequeue();
                    }
                    try
                    {
                        OnHandleIntent(next.Key);
                    }
                    catch (System.Exception e)
                    {
                        Android.Runtime.DeviceHost.ReportCrash(e);
                    }
                    StopSelf(next.Value);
                }
            }
            finally
            {
                Android.Runtime.DeviceHost.WorkerEnded();
            }
        }
    }
}
