// Stand-in of the phone itself (no Android counterpart in the app's code): the main looper thread, the data folder, the app package, system services and the events a phone delivers.
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Android.Runtime
{
    // A stock app the phone has besides the app under test: what intents it opens.
    public sealed class InstalledApp
    {
        public InstalledApp(string packageName, string[] actions, string[] schemes, string[] mimeTypes)
        {
            PackageName = packageName;
            Actions = actions ?? new string[0];
            Schemes = schemes ?? new string[0];
            MimeTypes = mimeTypes ?? new string[0];
        }

        public string PackageName { get; }
        public string[] Actions { get; }
        public string[] Schemes { get; }
        public string[] MimeTypes { get; }

        internal bool Handles(Android.Content.Intent intent)
        {
            if (intent.Package != null && intent.Package != PackageName)
                return false;
            if (intent.Action == null || !Actions.Contains(intent.Action))
                return false;
            var scheme = intent.Data?.Scheme;
            if (scheme != null)
                return Schemes.Contains(scheme.Trim().ToLowerInvariant());
            if (intent.Type != null)
                return MimeTypes.Any(m => m == "*/*" || m == intent.Type || (m.EndsWith("/*") && intent.Type.StartsWith(m.Substring(0, m.Length - 1))));
            return Schemes.Length == 0;
        }
    }

    // Stable ids of this phone, made once per data folder.
    public sealed class DeviceIdentity
    {
        public string AndroidId { get; internal set; }
        public string Serial { get; internal set; }
        public string Imei { get; internal set; }
        public string SimSerial { get; internal set; }
        public byte[] MacAddress { get; internal set; }

        internal static DeviceIdentity LoadOrCreate(string dir)
        {
            var path = System.IO.Path.Combine(dir, "identity.txt");
            var values = new Dictionary<string, string>();
            if (System.IO.File.Exists(path))
                foreach (var line in System.IO.File.ReadAllLines(path))
                {
                    var i = line.IndexOf('=');
                    if (i > 0)
                        values[line.Substring(0, i)] = line.Substring(i + 1);
                }
            var random = new System.Random();
            string Digits(int n) => string.Concat(Enumerable.Range(0, n).Select(_ => random.Next(10)));
            string Hex(int bytes)
            {
                var b = new byte[bytes];
                random.NextBytes(b);
                return System.BitConverter.ToString(b).Replace("-", "").ToLowerInvariant();
            }
            string Value(string key, System.Func<string> make)
            {
                if (!values.TryGetValue(key, out var v))
                    values[key] = v = make();
                return v;
            }
            var id = new DeviceIdentity
            {
                AndroidId = Value("android_id", () => Hex(8)),
                Serial = Value("serial", () => Hex(8)),
                Imei = Value("imei", () => "35" + Digits(13)),
                SimSerial = Value("iccid", () => "8970" + Digits(15)),
                MacAddress = Value("mac", () => "ac:" + string.Join(":", Enumerable.Range(0, 5).Select(_ => random.Next(256).ToString("x2"))))
                    .Split(':').Select(h => System.Convert.ToByte(h, 16)).ToArray(),
            };
            System.IO.Directory.CreateDirectory(dir);
            System.IO.File.WriteAllLines(path, values.Select(kv => kv.Key + "=" + kv.Value));
            return id;
        }
    }

    public sealed class PermissionRequest
    {
        internal PermissionRequest(Android.App.Activity activity, string[] permissions, int requestCode, string[] asked)
        {
            Activity = activity;
            Permissions = permissions;
            RequestCode = requestCode;
            Asked = asked;
        }

        public Android.App.Activity Activity { get; }
        public string[] Permissions { get; }
        public int RequestCode { get; }
        // The permissions the person is asked about (the others are answered already).
        public string[] Asked { get; }
    }

    sealed class LooperSynchronizationContext : SynchronizationContext
    {
        readonly Android.OS.Looper looper;

        public LooperSynchronizationContext(Android.OS.Looper looper) { this.looper = looper; }

        public override void Post(SendOrPostCallback d, object state) => looper.Queue.Enqueue(() => d(state), Android.OS.SystemClock.UptimeMillis());

        public override void Send(SendOrPostCallback d, object state)
        {
            if (looper.IsCurrentThread)
                d(state);
            else
                DeviceHost.Send(() => d(state));
        }

        public override SynchronizationContext CreateCopy() => this;
    }

    public static class DeviceHost
    {
        public const string DataSetting = "FENLENEX_DEVICE_DATA";

        static readonly object gate = new object();
        static Thread mainThread;
        static string dataDir;
        static DeviceIdentity identity;
        static Android.Content.Context bareContext;
        static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();
        static readonly Dictionary<string, string> permissions = new Dictionary<string, string>();
        static readonly List<string> toasts = new List<string>();
        static readonly List<KeyValuePair<string, long>> liveToasts = new List<KeyValuePair<string, long>>();
        static readonly List<string> notes = new List<string>();

        // The ones a plain phone asks the person about; every other permission the app declares is granted at install.
        static readonly HashSet<string> dangerous = new HashSet<string>
        {
            "android.permission.ACCESS_FINE_LOCATION", "android.permission.ACCESS_COARSE_LOCATION", "android.permission.READ_PHONE_STATE",
            "android.permission.CALL_PHONE", "android.permission.GET_ACCOUNTS", "android.permission.READ_CONTACTS", "android.permission.WRITE_CONTACTS",
            "android.permission.CAMERA", "android.permission.RECORD_AUDIO", "android.permission.READ_EXTERNAL_STORAGE",
            "android.permission.WRITE_EXTERNAL_STORAGE", "android.permission.SEND_SMS", "android.permission.RECEIVE_SMS", "android.permission.READ_SMS",
        };

        // The stock apps of a plain phone; tests may add others (e.g. a social network's app).
        public static List<InstalledApp> InstalledApps { get; } = new List<InstalledApp>
        {
            new InstalledApp("com.android.browser", new[] { Android.Content.Intent.ActionView }, new[] { "http", "https" }, null),
            new InstalledApp("com.android.mms", new[] { Android.Content.Intent.ActionView, Android.Content.Intent.ActionSendto, Android.Content.Intent.ActionSend }, new[] { "sms", "smsto", "mms" }, new[] { "text/plain", "image/*" }),
            new InstalledApp("com.android.dialer", new[] { Android.Content.Intent.ActionView, Android.Content.Intent.ActionDial }, new[] { "tel" }, null),
            new InstalledApp("com.android.email", new[] { Android.Content.Intent.ActionView, Android.Content.Intent.ActionSendto, Android.Content.Intent.ActionSend }, new[] { "mailto" }, new[] { "text/plain", "message/rfc822" }),
            new InstalledApp("com.android.vending", new[] { Android.Content.Intent.ActionView }, new[] { "market" }, null),
            new InstalledApp("com.android.maps", new[] { Android.Content.Intent.ActionView }, new[] { "geo", "google.navigation" }, null),
            new InstalledApp("com.android.settings", new[] { Android.Provider.Settings.ActionWirelessSettings }, null, null),
            new InstalledApp("com.google.android.gsf", null, null, null),
        };

        /// <summary>The app under test; its folder holds Resources/ and Properties/AndroidManifest.xml.</summary>
        public static System.Reflection.Assembly AppAssembly { get; private set; }

        public static string PackageName { get; private set; } = "com.syvetor.partner.fenlenex";
        public static string LauncherName { get; private set; }
        public static string VersionName { get; private set; } = "1.0";
        public static int VersionCode { get; private set; } = 1;

        public static string DataDir
        {
            get
            {
                if (dataDir == null)
                    UseDataDir(System.Environment.GetEnvironmentVariable(DataSetting));
                return dataDir;
            }
        }

        // .NET on Linux gives $HOME/Documents for SpecialFolder.Personal; Xamarin's Personal is the app's files folder, so both are this one.
        internal static string FilesDir => System.IO.Path.Combine(DataDir, "Documents");
        internal static string ExternalDir => System.IO.Path.Combine(DataDir, "sdcard");
        static string SystemDir => System.IO.Path.Combine(DataDir, "device");

        public static DeviceIdentity Identity
        {
            get
            {
                lock (gate)
                    return identity ?? (identity = DeviceIdentity.LoadOrCreate(SystemDir));
            }
        }

        /// <summary>Uses this data folder (null: FENLENEX_DEVICE_DATA, else ./device-data), creates it and makes it HOME.</summary>
        public static void UseDataDir(string path)
        {
            if (string.IsNullOrEmpty(path))
                path = System.Environment.GetEnvironmentVariable(DataSetting);
            if (string.IsNullOrEmpty(path))
                path = "device-data";
            path = System.IO.Path.GetFullPath(path);
            System.IO.Directory.CreateDirectory(path);
            lock (gate)
            {
                dataDir = path;
                identity = null;
                permissions.Clear();
                var file = System.IO.Path.Combine(SystemDir, "permissions.txt");
                if (System.IO.File.Exists(file))
                    foreach (var line in System.IO.File.ReadAllLines(file))
                    {
                        var i = line.IndexOf('=');
                        if (i > 0)
                            permissions[line.Substring(0, i)] = line.Substring(i + 1);
                    }
            }
            Android.Content.SharedPreferencesFile.Reset();
            System.Environment.SetEnvironmentVariable("HOME", path);
            System.IO.Directory.CreateDirectory(FilesDir);
        }

        /// <summary>Registers the app under test: resources, package name and launcher come from it and the manifest beside it.</summary>
        public static void UseApp(System.Reflection.Assembly app)
        {
            AppAssembly = app;
            System.Net.Http.HttpClient.DefaultProxy = System.Net.WebRequest.DefaultWebProxy = new NetworkRoute();
            var dir = System.IO.Path.GetDirectoryName(app.Location) ?? System.AppContext.BaseDirectory;
            var manifest = System.IO.Path.Combine(dir, "Properties", "AndroidManifest.xml");
            if (System.IO.File.Exists(manifest))
            {
                var doc = System.Xml.Linq.XDocument.Load(manifest);
                System.Xml.Linq.XNamespace android = "http://schemas.android.com/apk/res/android";
                PackageName = (string)doc.Root.Attribute("package") ?? PackageName;
                VersionName = (string)doc.Root.Attribute(android + "versionName") ?? VersionName;
                if (int.TryParse((string)doc.Root.Attribute(android + "versionCode"), out var code))
                    VersionCode = code;
                foreach (var activity in doc.Descendants("activity"))
                {
                    var filters = activity.Elements("intent-filter");
                    if (filters.Any(f => f.Elements("action").Any(a => (string)a.Attribute(android + "name") == Android.Content.Intent.ActionMain)
                                      && f.Elements("category").Any(c => (string)c.Attribute(android + "name") == Android.Content.Intent.CategoryLauncher)))
                        LauncherName = (string)activity.Attribute(android + "name");
                }
            }
        }

        // The Java name of an app class as Xamarin gives it: the attribute's Name, else the lower-cased namespace and the class name.
        public static string JavaName(System.Type type)
        {
            if (type == null)
                return null;
            var named = type.GetCustomAttributes(false)
                .Select(a => a is Android.App.ActivityAttribute act ? act.Name : a is Android.App.ServiceAttribute svc ? svc.Name
                    : a is Android.Content.BroadcastReceiverAttribute rcv ? rcv.Name : a is Android.App.ApplicationAttribute app ? app.Name : null)
                .FirstOrDefault(n => !string.IsNullOrEmpty(n));
            if (named != null)
                return named;
            return (type.Namespace == null ? "" : type.Namespace.ToLowerInvariant() + ".") + type.Name;
        }

        internal static System.Type FindAppType(string javaName)
        {
            if (AppAssembly == null || string.IsNullOrEmpty(javaName))
                return null;
            if (javaName.StartsWith("."))
                javaName = PackageName + javaName;
            System.Type[] types;
            try { types = AppAssembly.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            return types.FirstOrDefault(t => JavaName(t) == javaName || string.Equals(t.FullName, javaName, System.StringComparison.OrdinalIgnoreCase));
        }

        internal static IEnumerable<System.Type> AppTypes()
        {
            if (AppAssembly == null)
                return Enumerable.Empty<System.Type>();
            try { return AppAssembly.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        // ---- main looper ----

        public static bool IsMainThread => Android.OS.Looper.MainLooper != null && Android.OS.Looper.MainLooper.IsCurrentThread;

        /// <summary>Starts the main looper thread (once); the app's UI work, Handler posts and await continuations run there.</summary>
        public static void StartMainThread()
        {
            lock (gate)
            {
                if (mainThread != null)
                    return;
                var ready = new ManualResetEventSlim();
                mainThread = new Thread(() =>
                {
                    Android.OS.Looper.PrepareMainLooper();
                    SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(Android.OS.Looper.MainLooper));
                    ready.Set();
                    Android.OS.Looper.Loop();
                }) { Name = "main", IsBackground = true };
                mainThread.Start();
                ready.Wait();
            }
        }

        public static void Post(System.Action action) => PostDelayed(action, 0);

        public static void PostDelayed(System.Action action, long delayMillis)
        {
            var looper = Android.OS.Looper.MainLooper ?? throw new Java.Lang.IllegalStateException("the main looper is not running");
            looper.Queue.Enqueue(action, Android.OS.SystemClock.UptimeMillis() + System.Math.Max(0, delayMillis));
        }

        /// <summary>Runs the action on the main thread and waits for it; its exception is rethrown here.</summary>
        public static void Send(System.Action action) => Send<object>(() => { action(); return null; });

        public static T Send<T>(System.Func<T> func)
        {
            if (IsMainThread)
                return func();
            T result = default;
            System.Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { result = func(); }
                    catch (System.Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        static int busyWorkers;

        internal static void WorkerStarted() => Interlocked.Increment(ref busyWorkers);
        internal static void WorkerEnded() => Interlocked.Decrement(ref busyWorkers);

        /// <summary>Waits until, for quietMillis on end, the main looper has nothing running or due and no service worker or pool work is waiting; false on timeout.</summary>
        public static bool WaitIdle(int quietMillis = 200, int timeoutMillis = 15000)
        {
            var looper = Android.OS.Looper.MainLooper;
            if (looper == null)
                return true;
            var end = System.DateTime.UtcNow.AddMilliseconds(timeoutMillis);
            var quietSince = System.DateTime.UtcNow;
            while (System.DateTime.UtcNow < end)
            {
                bool idle = Volatile.Read(ref busyWorkers) == 0 && System.Threading.ThreadPool.PendingWorkItemCount == 0 && looper.Queue.IsIdleNow();
                if (!idle)
                    quietSince = System.DateTime.UtcNow;
                else if ((System.DateTime.UtcNow - quietSince).TotalMilliseconds >= quietMillis)
                    return true;
                Thread.Sleep(5);
            }
            return false;
        }

        // ---- what the app shows and does ----

        public static Android.App.Application Application => Android.App.AppRuntime.App;

        public static Android.Content.Context AppContext
        {
            get
            {
                var app = Android.App.AppRuntime.App;
                if (app != null)
                    return app;
                lock (gate)
                    return bareContext ?? (bareContext = new Android.Content.ContextImpl(null));
            }
        }

        public static IReadOnlyList<Android.App.Activity> Activities => Send(() => Android.App.AppRuntime.Stack.ToList());

        public static Android.App.Activity CurrentActivity => Send(() => Android.App.AppRuntime.Stack.LastOrDefault());

        /// <summary>The dialogs shown over the current activity, bottom to top.</summary>
        public static IReadOnlyList<Android.App.Dialog> Dialogs => Send(() => Android.App.AppRuntime.VisibleDialogs());

        /// <summary>The outside app in front of ours (a browser, the dialer ...), or null.</summary>
        public static string ExternalApp => Android.App.AppRuntime.ExternalApp;
        public static bool InBackground => Android.App.AppRuntime.InBackground;

        public static void ShowToast(string text, int durationMs)
        {
            lock (gate)
            {
                toasts.Add(text);
                liveToasts.Add(new KeyValuePair<string, long>(text, Android.OS.SystemClock.UptimeMillis() + durationMs));
            }
            Note("toast: " + text);
        }

        /// <summary>Every toast text shown so far.</summary>
        public static IReadOnlyList<string> Toasts { get { lock (gate) return toasts.ToList(); } }

        /// <summary>The toasts still on screen.</summary>
        public static IReadOnlyList<string> LiveToasts
        {
            get
            {
                lock (gate)
                {
                    var now = Android.OS.SystemClock.UptimeMillis();
                    liveToasts.RemoveAll(t => t.Value < now);
                    return liveToasts.Select(t => t.Key).ToList();
                }
            }
        }

        public static IReadOnlyList<KeyValuePair<int, Android.App.Notification>> Notifications => Android.App.NotificationManager.Posted;

        /// <summary>Device messages (outside apps opened, vibration, toasts, notifications, crashes), in order.</summary>
        public static event System.Action<string> Noted;

        public static IReadOnlyList<string> Notes { get { lock (gate) return notes.ToList(); } }

        public static void Note(string message)
        {
            lock (gate)
                notes.Add(message);
            Noted?.Invoke(message);
        }

        /// <summary>
        /// An exception out of the app's code is a crash that ends the app, as on a phone: it goes unhandled, so the
        /// process's UnhandledException event (the app's own crash handler) runs first, and the process ends with it printed.
        /// </summary>
        public static void ReportCrash(System.Exception e)
        {
            while (e is System.Reflection.TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Note("crash: " + e.GetType().FullName + ": " + e.Message);
            var crash = new Thread(() => System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(e)) { Name = Thread.CurrentThread.Name };
            crash.Start();
            crash.Join();
        }

        // ---- system state ----

        static bool online = true;

        /// <summary>Whether the phone has a network (Wi-Fi); a change is broadcast as CONNECTIVITY_CHANGE.</summary>
        public static bool Online
        {
            get => online;
            set
            {
                if (online == value)
                    return;
                online = value;
                // Requests already under way finish (their answers read) before the app hears that the network is gone.
                if (!value)
                    WaitNetworkQuiet();
                if (Android.OS.Looper.MainLooper != null)
                    Post(() => Android.App.AppRuntime.Broadcast(new Android.Content.Intent(Android.Net.ConnectivityManager.ConnectivityAction), false));
            }
        }

        /// <summary>Waits (5 s at most) until no HTTP request is under way and none was started or answered for 200 ms.</summary>
        public static void WaitNetworkQuiet()
        {
            for (int waited = 0; !NetworkRoute.Quiet() && waited < 5000; waited += 10)
                Thread.Sleep(10);
        }

        /// <summary>
        /// The route of every HTTP request made on the phone: direct while online, else through a closed
        /// local port, so that a request fails as it does with no network.
        /// </summary>
        sealed class NetworkRoute : System.Net.IWebProxy, System.IObserver<System.Diagnostics.DiagnosticListener>,
            System.IObserver<System.Collections.Generic.KeyValuePair<string, object>>
        {
            static readonly System.Uri ClosedPort = new System.Uri("http://127.0.0.1:9");
            /// <summary>HTTP requests under way (started and not yet answered), and when the last one was started or answered.</summary>
            static int requests;
            static long lastChange;

            /// <summary>No request under way, and none started or answered in the last 200 ms.</summary>
            internal static bool Quiet() => Volatile.Read(ref requests) == 0 && System.Environment.TickCount64 - Volatile.Read(ref lastChange) >= 200;

            internal NetworkRoute() => System.Diagnostics.DiagnosticListener.AllListeners.Subscribe(this);

            public void OnNext(System.Diagnostics.DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this);
            }

            public void OnNext(System.Collections.Generic.KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                    Interlocked.Increment(ref requests);
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                    Interlocked.Decrement(ref requests);
                else
                    return;
                Volatile.Write(ref lastChange, System.Environment.TickCount64);
            }

            public void OnCompleted() { }
            public void OnError(System.Exception error) { }
            public System.Net.ICredentials Credentials { get; set; }
            public System.Uri GetProxy(System.Uri destination) => online ? destination : ClosedPort;
            public bool IsBypassed(System.Uri host) => online;
        }

        internal static Java.Lang.Object GetSystemService(Android.Content.Context context, string name)
        {
            if (name == Android.Content.Context.LayoutInflaterService)
                return Android.Views.LayoutInflater.From(context);
            if (name == Android.Content.Context.InputMethodService)
                return Android.Views.InputMethods.InputMethodManager.Instance;
            lock (services)
            {
                if (services.TryGetValue(name, out var service))
                    return service;
                switch (name)
                {
                    case Android.Content.Context.ConnectivityService: service = new Android.Net.ConnectivityManager(); break;
                    case Android.Content.Context.TelephonyService: service = new Android.Telephony.TelephonyManager(); break;
                    case Android.Content.Context.WifiService: service = new Android.Net.Wifi.WifiManager(); break;
                    case Android.Content.Context.LocationService: service = new Android.Locations.LocationManager(); break;
                    case Android.Content.Context.VibratorService: service = new Android.OS.DeviceVibrator(); break;
                    case Android.Content.Context.NotificationService: service = new Android.App.NotificationManager(); break;
                    default: return null;
                }
                services[name] = service;
                return service;
            }
        }

        public static Android.Content.PM.Permission CheckPermission(string permission)
        {
            if (permission == null)
                throw new Java.Lang.IllegalArgumentException("permission is null");
            if (!dangerous.Contains(permission))
                return Android.Content.PM.Permission.Granted;
            lock (gate)
                return permissions.TryGetValue(permission, out var state) && state == "granted" ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
        }

        internal static string PermissionState(string permission)
        {
            lock (gate)
                return permissions.TryGetValue(permission, out var state) ? state : null;
        }

        /// <summary>Sets a permission as the person answered it: "granted", "denied" or "never" (denied, don't ask again).</summary>
        public static void SetPermission(string permission, string state)
        {
            lock (gate)
            {
                permissions[permission] = state;
                System.IO.Directory.CreateDirectory(SystemDir);
                System.IO.File.WriteAllLines(System.IO.Path.Combine(SystemDir, "permissions.txt"), permissions.Select(kv => kv.Key + "=" + kv.Value));
            }
        }

        internal static bool IsDangerous(string permission) => dangerous.Contains(permission);

        /// <summary>The permission prompt on screen (oldest first), or null.</summary>
        public static PermissionRequest PendingPermissionRequest => Android.App.AppRuntime.PendingPermission;

        // ---- the phone's events (each runs on the main looper) ----

        /// <summary>The app icon is tapped: the process starts if needed (Application.OnCreate), then the launcher activity or the task as it was.</summary>
        public static void Launch() => Send(Android.App.AppRuntime.TapIcon);

        /// <summary>The Back key.</summary>
        public static void Back() => Send(Android.App.AppRuntime.Back);

        /// <summary>The Home key: the app goes to the background.</summary>
        public static void Background() => Send(Android.App.AppRuntime.Background);

        /// <summary>The app is brought back from the recent apps.</summary>
        public static void Foreground() => Send(Android.App.AppRuntime.Foreground);

        /// <summary>The phone finished booting: BOOT_COMPLETED goes to the app's receivers.</summary>
        public static void Boot() => Send(() => Android.App.AppRuntime.Broadcast(new Android.Content.Intent(Android.Content.Intent.ActionBootCompleted), true));

        /// <summary>A push message arrives: the service listening for com.google.android.c2dm.intent.RECEIVE gets its keys as extras.</summary>
        public static void Push(Android.OS.Bundle data, string from = "push")
        {
            Send(() =>
            {
                var intent = new Android.Content.Intent("com.google.android.c2dm.intent.RECEIVE");
                intent.PutExtras(data);
                intent.PutExtra("from", from);
                Android.App.AppRuntime.StartServiceForAction(intent);
            });
        }

        /// <summary>The person answers the permission prompt: "grant", "deny" or "never"; with no prompt on screen, sets the permission as in the phone's settings.</summary>
        public static void AnswerPermission(string answer, string permission = null)
        {
            var state = answer == "grant" ? "granted" : answer == "never" ? "never" : "denied";
            Send(() =>
            {
                if (Android.App.AppRuntime.PendingPermission != null && permission == null)
                    Android.App.AppRuntime.AnswerPermission(state);
                else
                {
                    permission = permission ?? "android.permission.ACCESS_FINE_LOCATION";
                    if (!permission.Contains("."))
                        permission = "android.permission." + permission.ToUpperInvariant();
                    SetPermission(permission, state);
                    if (permission == "android.permission.ACCESS_FINE_LOCATION" && state == "granted")
                        SetPermission("android.permission.ACCESS_COARSE_LOCATION", state);
                }
            });
        }

        /// <summary>Taps the posted notification with this id (its content intent is sent).</summary>
        public static void OpenNotification(int id) => Send(() => Android.App.NotificationManager.Open(id));
    }
}
