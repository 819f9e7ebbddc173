// Stand-in of the phone's activity manager (no Android type of the app's): the app process, its back stack, dialogs, services, receivers and permission prompts, run on the main looper.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    internal static class AppRuntime
    {
        internal static Application App;
        /// <summary>
        /// One list holds every activity of the app, whereas Android keeps one task per affinity
        /// and gives a SingleInstance activity a task of its own; here SingleTask and
        /// SingleInstance only clear what lies above an existing instance in this shared stack.
        /// </summary>
        internal static readonly List<Activity> Stack = new List<Activity>();
        internal static readonly List<Dialog> Dialogs = new List<Dialog>();
        static readonly Dictionary<System.Type, Service> services = new Dictionary<System.Type, Service>();
        static readonly Dictionary<System.Type, int> lastStartId = new Dictionary<System.Type, int>();
        static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();
        static readonly List<PermissionRequest> permissionRequests = new List<PermissionRequest>();

        internal static string ExternalApp;
        internal static bool InBackground;

        internal static PermissionRequest PendingPermission => permissionRequests.FirstOrDefault();

        static Activity Top => Stack.LastOrDefault();

        // ---- process ----

        internal static void EnsureApplication()
        {
            if (App != null)
                return;
            var type = DeviceHost.AppTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttribute<ApplicationAttribute>() != null)
                       ?? DeviceHost.AppTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract)
                       ?? typeof(Application);
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var ctor = type.GetConstructor(all, null, new[] { typeof(System.IntPtr), typeof(JniHandleOwnership) }, null);
            var app = ctor != null
                ? (Application)ctor.Invoke(new object[] { System.IntPtr.Zero, JniHandleOwnership.DoNotTransfer })
                : (Application)System.Activator.CreateInstance(type, true);
            app.AttachBase(new ContextImpl(app));
            App = app;
            app.OnCreate();
        }

        internal static System.Type LauncherType()
        {
            var types = DeviceHost.AppTypes().Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            var type = types.FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                       ?? DeviceHost.FindAppType(DeviceHost.LauncherName);
            if (type == null)
                throw new Java.Lang.IllegalStateException("the app has no launcher activity (no [Activity(MainLauncher = true)], no MAIN/LAUNCHER activity in the manifest)");
            return type;
        }

        internal static void TapIcon()
        {
            EnsureApplication();
            ExternalApp = null;
            if (Stack.Count == 0)
            {
                InBackground = false;
                var intent = new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher);
                intent.SetComponent(new ComponentName(App, LauncherType()));
                intent.AddFlags(ActivityFlags.NewTask);
                Launch(intent, null, -1);
            }
            else if (InBackground)
                Foreground();
        }

        internal static Activity ActivityOf(Context context)
        {
            while (context != null)
            {
                if (context is Activity a)
                    return a;
                if (context is ContextWrapper w && !(context is Application) && !(context is Service))
                {
                    var next = w.BaseContext;
                    if (next == context)
                        return null;
                    context = next;
                }
                else
                    return null;
            }
            return null;
        }

        // ---- activities ----

        internal static void StartActivity(Activity caller, Intent intent, int requestCode)
        {
            if (intent == null)
                throw new Java.Lang.NullPointerException("intent is null");
            var type = ResolveActivity(intent);
            if (type == null)
            {
                // An intent without a component never resolves to one of the app's own activities
                // here, because ResolveActivity returns null for it, so an implicit intent goes
                // only to outside apps even when an activity of the app declares a matching
                // [IntentFilter], unlike Android.
                var app = DeviceHost.InstalledApps.FirstOrDefault(a => a.Handles(intent));
                if (app == null)
                    throw new ActivityNotFoundException("No Activity found to handle " + intent);
                var copy = new Intent(intent);
                DeviceHost.Post(() => OpenExternal(app.PackageName, copy));
                return;
            }
            var launch = new Intent(intent);
            if (launch.Component?.Type == null)
                launch.SetComponent(new ComponentName(App ?? DeviceHost.AppContext, type));
            DeviceHost.Post(() => Launch(launch, requestCode >= 0 ? caller : null, requestCode));
        }

        internal static void StartActivities(Intent[] intents)
        {
            // The last intent is the screen shown; the ones before only build the back stack beneath it.
            EnsureApplication();
            for (int i = 0; i < intents.Length; i++)
            {
                var type = ResolveActivity(intents[i]);
                if (type == null)
                    continue;
                if (i < intents.Length - 1 && Stack.Any(a => a.GetType() == type && !a.IsFinishing))
                    continue;
                var launch = new Intent(intents[i]);
                if (launch.Component?.Type == null)
                    launch.SetComponent(new ComponentName(App, type));
                Launch(launch, null, -1);
            }
        }

        static System.Type ResolveActivity(Intent intent)
        {
            var component = intent.Component;
            if (component == null)
                return null;
            var type = component.Type ?? DeviceHost.FindAppType(component.ClassName);
            return type != null && typeof(Activity).IsAssignableFrom(type) ? type : null;
        }

        static void OpenExternal(string package, Intent intent)
        {
            DeviceHost.Note("outside app " + package + " opened: " + intent + Describe(intent.Extras));
            var top = Top;
            if (top != null && top.state == Activity.State.Resumed)
            {
                top.PerformPause();
                top.PerformStop();
            }
            ExternalApp = package;
        }

        static string Describe(Android.OS.Bundle extras) => extras == null ? "" : " " + extras;

        static Android.Content.PM.LaunchMode LaunchModeOf(System.Type type) => type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode ?? Android.Content.PM.LaunchMode.Multiple;

        internal static void Launch(Intent intent, Activity resultTo, int requestCode)
        {
            EnsureApplication();
            ExternalApp = null;
            InBackground = false;
            var type = ResolveActivity(intent);
            var mode = LaunchModeOf(type);
            var flags = intent.Flags;
            bool singleTop = mode == Android.Content.PM.LaunchMode.SingleTop || (flags & ActivityFlags.SingleTop) != 0;

            // As on a phone, the cleared activities are destroyed only once the new one is in front.
            var cleared = new List<Activity>();
            if ((flags & ActivityFlags.NewTask) != 0 && (flags & ActivityFlags.ClearTask) != 0)
            {
                cleared.AddRange(Stack.AsEnumerable().Reverse());
            }
            else
            {
                var existing = Stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
                if (existing != null && ((flags & ActivityFlags.ClearTop) != 0 || mode == Android.Content.PM.LaunchMode.SingleTask || mode == Android.Content.PM.LaunchMode.SingleInstance))
                {
                    cleared.AddRange(Stack.Skip(Stack.IndexOf(existing) + 1).Reverse());
                    if (singleTop || mode != Android.Content.PM.LaunchMode.Multiple)
                    {
                        foreach (var a in cleared)
                        {
                            a.IsFinishing = true;
                            RemoveActivity(a, false);
                        }
                        DeliverNewIntent(existing, intent);
                        return;
                    }
                    cleared.Add(existing);
                }
                else if (singleTop && Top != null && Top.GetType() == type && !Top.IsFinishing)
                {
                    DeliverNewIntent(Top, intent);
                    return;
                }
            }

            var prev = Top;
            if (prev != null && prev.state == Activity.State.Resumed)
                prev.PerformPause();
            foreach (var a in cleared)
                a.IsFinishing = true;

            var activity = (Activity)System.Activator.CreateInstance(type, true);
            activity.Attach(App, intent, resultTo, requestCode, mode);
            Stack.Add(activity);
            Bring(activity, null);
            foreach (var a in cleared)
                RemoveActivity(a, false);
            if (!activity.IsFinishing && prev != null && !cleared.Contains(prev) && prev.state == Activity.State.Paused)
            {
                // A no-history activity leaves the stack once another one covers it.
                if (prev.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true || (prev.Intent?.Flags & ActivityFlags.NoHistory) != 0)
                {
                    prev.IsFinishing = true;
                    RemoveActivity(prev, false);
                }
                else
                    prev.PerformStop();
            }
        }

        // Create -> start -> (restore) -> post-create -> resume, stopping early when the activity finishes itself.
        static void Bring(Activity activity, Android.OS.Bundle savedState)
        {
            activity.PerformCreate(savedState);
            if (activity.IsFinishing)
                return;
            activity.PerformStart();
            if (activity.IsFinishing)
                return;
            if (savedState != null)
                activity.PerformRestoreInstanceState(savedState);
            activity.PerformPostCreate(savedState);
            if (activity.IsFinishing)
                return;
            Resume(activity);
        }

        static void Resume(Activity activity)
        {
            foreach (var result in activity.pendingResults.ToList())
            {
                activity.pendingResults.Remove(result);
                result();
            }
            activity.PerformResume();
            if (activity.optionsMenu == null && !activity.IsFinishing)
                CreateOptionsMenu(activity);
        }

        internal static void CreateOptionsMenu(Activity activity)
        {
            if (activity.IsDestroyed)
                return;
            var menu = new Android.Views.MenuBuilder(activity);
            activity.optionsMenu = activity.OnCreateOptionsMenu(menu) ? menu : null;
        }

        static void DeliverNewIntent(Activity activity, Intent intent)
        {
            bool wasResumed = activity.state == Activity.State.Resumed;
            if (wasResumed)
                activity.PerformPause();
            activity.PerformNewIntent(intent);
            BringBack(activity);
        }

        // An activity under others comes back to the front.
        static void BringBack(Activity activity)
        {
            if (activity.IsFinishing || activity.IsDestroyed)
                return;
            if (activity.state == Activity.State.Stopped)
            {
                activity.PerformRestart();
                activity.PerformStart();
            }
            if (activity.state == Activity.State.Started || activity.state == Activity.State.Paused || activity.state == Activity.State.Stopped)
                Resume(activity);
        }

        // Takes an activity off the stack: pause, stop, destroy as far as it got; its dialogs go with its window.
        static void RemoveActivity(Activity activity, bool resumeNext)
        {
            // On a phone the leaving activity's committed fragments are in place long before it is torn down.
            (activity as Android.Support.V4.App.FragmentActivity)?.SupportFragmentManager.ExecutePendingTransactions();
            bool wasTop = Top == activity;
            if (activity.state == Activity.State.Resumed)
                activity.PerformPause();
            Stack.Remove(activity);
            QueueResult(activity);
            if (wasTop && resumeNext && Top != null && !InBackground && ExternalApp == null)
                BringBack(Top);
            if (activity.state == Activity.State.Started || activity.state == Activity.State.Paused)
                activity.PerformStop();
            if (activity.state != Activity.State.Destroyed)
                activity.PerformDestroy();
            foreach (var d in Dialogs.Where(d => d.OwnerActivity == activity).ToList())
                Dialogs.Remove(d);
            if (Stack.Count == 0)
                DeviceHost.Note("the app has no screen left (home screen)");
        }

        static void QueueResult(Activity activity)
        {
            var caller = activity.resultTo;
            if (caller == null || activity.requestCode < 0 || caller.IsDestroyed)
                return;
            int code = activity.requestCode;
            var result = activity.resultCode;
            var data = activity.resultData;
            caller.pendingResults.Add(() => caller.PerformActivityResult(code, result, data));
            if (caller.state == Activity.State.Resumed)
            {
                // Already in front (the finished one was not on top of it): deliver now.
                foreach (var r in caller.pendingResults.ToList())
                {
                    caller.pendingResults.Remove(r);
                    r();
                }
            }
        }

        internal static void FinishActivity(Activity activity)
        {
            activity.IsFinishing = true;
            if (!Stack.Contains(activity))
                return;
            RemoveActivity(activity, true);
        }

        internal static void FinishAll()
        {
            foreach (var a in Stack.AsEnumerable().Reverse().ToList())
            {
                a.IsFinishing = true;
                RemoveActivity(a, false);
            }
        }

        internal static void Recreate(Activity activity)
        {
            int index = Stack.IndexOf(activity);
            if (index < 0 || activity.IsFinishing)
                return;
            bool wasResumed = activity.state == Activity.State.Resumed;
            var state = new Android.OS.Bundle();
            if (activity.state == Activity.State.Resumed)
                activity.PerformPause();
            activity.PerformSaveInstanceState(state);
            if (activity.state == Activity.State.Paused || activity.state == Activity.State.Started)
                activity.PerformStop();
            activity.PerformDestroy();
            foreach (var d in Dialogs.Where(d => d.OwnerActivity == activity).ToList())
                Dialogs.Remove(d);
            var fresh = (Activity)System.Activator.CreateInstance(activity.GetType(), true);
            fresh.Attach(App, activity.Intent, activity.resultTo, activity.requestCode, activity.launchMode);
            Stack[index] = fresh;
            if (wasResumed)
                Bring(fresh, state);
            else
                fresh.PerformCreate(state);
        }

        // ---- keys and app switching ----

        internal static void Back()
        {
            if (ExternalApp != null)
            {
                DeviceHost.Note("outside app " + ExternalApp + " closed");
                ExternalApp = null;
                if (Top != null)
                    BringBack(Top);
                return;
            }
            if (InBackground)
                return;
            if (PendingPermission != null)
            {
                AnswerPermission("denied");
                return;
            }
            var dialog = VisibleDialogs().LastOrDefault();
            // The key goes to the focused view's key listener first, as on a phone.
            var root = dialog != null ? dialog.Window.DecorView : Top?.Window.DecorView;
            if (root != null && Android.Views.ViewDriver.Key(root, Android.Views.Keycode.Back))
                return;
            if (dialog != null)
            {
                dialog.OnBackPressed();
                return;
            }
            Top?.OnBackPressed();
        }

        internal static void Background()
        {
            if (InBackground)
                return;
            InBackground = true;
            var top = Top;
            if (top == null || ExternalApp != null)
                return;
            if (top.state == Activity.State.Resumed)
            {
                top.PerformUserLeaveHint();
                top.PerformPause();
            }
            if (top.state == Activity.State.Paused)
            {
                // The state is saved before the stop call, the order Android used before Android 9
                // (API 28); from API 28 on, Android calls onSaveInstanceState after onStop.
                top.PerformSaveInstanceState(new Android.OS.Bundle());
                top.PerformStop();
            }
        }

        internal static void Foreground()
        {
            EnsureApplication();
            InBackground = false;
            ExternalApp = null;
            if (Top == null)
                TapIcon();
            else
                BringBack(Top);
        }

        // ---- windows ----

        internal static void AddDialog(Dialog dialog)
        {
            Dialogs.Remove(dialog);
            Dialogs.Add(dialog);
        }

        internal static void RemoveDialog(Dialog dialog) => Dialogs.Remove(dialog);

        /// <summary>The dialogs over the activity on screen (bottom to top).</summary>
        internal static List<Dialog> VisibleDialogs()
        {
            var top = Top;
            return Dialogs.Where(d => d.IsShowing && (d.OwnerActivity == null || d.OwnerActivity == top)).ToList();
        }

        // ---- services ----

        internal static ComponentName StartService(Intent intent)
        {
            var type = intent.Component?.Type ?? DeviceHost.FindAppType(intent.Component?.ClassName);
            if (type == null || !typeof(Service).IsAssignableFrom(type))
                return null;
            var copy = new Intent(intent);
            DeviceHost.Post(() => RunService(type, copy));
            return new ComponentName(DeviceHost.PackageName, DeviceHost.JavaName(type));
        }

        // A service chosen by the action it listens for ([IntentFilter] on the class).
        internal static void StartServiceForAction(Intent intent)
        {
            EnsureApplication();
            var type = DeviceHost.AppTypes().FirstOrDefault(t => typeof(Service).IsAssignableFrom(t) && !t.IsAbstract
                && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions != null && f.Actions.Contains(intent.Action)));
            if (type == null)
            {
                DeviceHost.Note("no service of the app listens for " + intent.Action);
                return;
            }
            RunService(type, intent);
        }

        static void RunService(System.Type type, Intent intent)
        {
            EnsureApplication();
            if (!services.TryGetValue(type, out var service))
            {
                service = (Service)System.Activator.CreateInstance(type, true);
                service.Attach(App);
                services[type] = service;
                service.OnCreate();
            }
            lastStartId.TryGetValue(type, out var id);
            lastStartId[type] = ++id;
            service.OnStartCommand(intent, 0, id);
        }

        internal static void StopService(System.Type type, int startId = -1)
        {
            if (!services.TryGetValue(type, out var service))
                return;
            if (startId >= 0 && lastStartId.TryGetValue(type, out var last) && last != startId)
                return;
            services.Remove(type);
            service.OnDestroy();
        }

        // ---- broadcasts ----

        internal static Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers)
                receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
            // Always returns null, whereas Android's registerReceiver returns the latest sticky
            // broadcast that matches the filter; no sticky broadcast is kept here.
            return null;
        }

        internal static void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (receivers)
            {
                if (receivers.RemoveAll(r => r.Key == receiver) == 0)
                    throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
            }
        }

        internal static void SendBroadcast(Intent intent)
        {
            var copy = new Intent(intent);
            DeviceHost.Post(() => Broadcast(copy, false));
        }

        // To the receivers registered at run time and to the manifest's ([BroadcastReceiver] + [IntentFilter], or named by the intent).
        internal static void Broadcast(Intent intent, bool startProcess)
        {
            if (startProcess)
                EnsureApplication();
            if (App == null)
                return;
            List<BroadcastReceiver> targets;
            lock (receivers)
                targets = receivers.Where(r => intent.Action != null && r.Value.HasAction(intent.Action)).Select(r => r.Key).ToList();
            var declared = DeviceHost.AppTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract
                && (intent.Component?.Type == t || (intent.Action != null && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions != null && f.Actions.Contains(intent.Action)))));
            foreach (var t in declared)
                targets.Add((BroadcastReceiver)System.Activator.CreateInstance(t, true));
            if (targets.Count == 0)
                DeviceHost.Note("no receiver of the app for " + intent);
            foreach (var r in targets)
                r.OnReceive(App, intent);
        }

        // ---- runtime permissions ----

        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            if (permissions == null)
                throw new Java.Lang.IllegalArgumentException("permission cannot be null");
            var asked = permissions.Where(p => DeviceHost.CheckPermission(p) != Android.Content.PM.Permission.Granted && DeviceHost.PermissionState(p) != "never" && DeviceHost.IsDangerous(p)).Distinct().ToArray();
            DeviceHost.Post(() =>
            {
                if (asked.Length == 0)
                {
                    DeliverPermissions(activity, permissions, requestCode);
                    return;
                }
                var request = new PermissionRequest(activity, permissions, requestCode, asked);
                permissionRequests.Add(request);
                if (permissionRequests.Count == 1)
                    ShowPermissionPrompt(request);
            });
        }

        // The prompt is a system window over the app: the activity pauses until it is answered.
        static void ShowPermissionPrompt(PermissionRequest request)
        {
            DeviceHost.Note("permission request: " + string.Join(", ", request.Asked) + " (answer: permission grant|deny|never)");
            var top = Top;
            if (top != null && top.state == Activity.State.Resumed)
                top.PerformPause();
        }

        internal static void AnswerPermission(string state)
        {
            var request = PendingPermission;
            if (request == null)
                return;
            permissionRequests.RemoveAt(0);
            foreach (var p in request.Asked)
            {
                DeviceHost.SetPermission(p, state);
                if (state == "granted" && p == "android.permission.ACCESS_FINE_LOCATION")
                    DeviceHost.SetPermission("android.permission.ACCESS_COARSE_LOCATION", state);
            }
            if (PendingPermission != null)
            {
                ShowPermissionPrompt(PendingPermission);
                return;
            }
            DeliverPermissions(request.Activity, request.Permissions, request.RequestCode);
            var top = Top;
            if (top != null && top.state == Activity.State.Paused && !InBackground && ExternalApp == null)
                Resume(top);
        }

        static void DeliverPermissions(Activity activity, string[] permissions, int requestCode)
        {
            if (activity.IsDestroyed)
                return;
            var results = permissions.Select(DeviceHost.CheckPermission).ToArray();
            activity.PerformRequestPermissionsResult(requestCode, permissions, results);
        }
    }
}
