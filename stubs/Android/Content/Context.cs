// Stand-in of Android.Content.Context and ContextWrapper: the app's view of the stand-in device (files, services, intents, preferences, permissions).
namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0,
        Append = 32768,
        WorldReadable = 1,
        WorldWriteable = 2,
        MultiProcess = 4,
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string TelephonyService = "phone";
        public const string VibratorService = "vibrator";
        public const string WifiService = "wifi";

        protected Context() { }
        protected Context(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        public abstract Context ApplicationContext { get; }
        public abstract string PackageName { get; }
        public abstract Android.Content.Res.Resources Resources { get; }
        public abstract Android.Content.Res.AssetManager Assets { get; }
        public abstract Android.Content.PM.PackageManager PackageManager { get; }
        public abstract ContentResolver ContentResolver { get; }
        public abstract Android.Content.PM.ApplicationInfo ApplicationInfo { get; }
        public abstract Android.OS.Looper MainLooper { get; }
        public abstract Java.IO.File FilesDir { get; }
        public abstract Java.IO.File CacheDir { get; }
        public abstract Java.IO.File ExternalCacheDir { get; }

        public abstract Java.Lang.Object GetSystemService(string name);
        public abstract void StartActivity(Intent intent);
        public abstract ComponentName StartService(Intent service);
        public abstract void SendBroadcast(Intent intent);
        public abstract Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter);
        public abstract void UnregisterReceiver(BroadcastReceiver receiver);
        public abstract ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode);
        public abstract Android.Content.PM.Permission CheckSelfPermission(string permission);

        public string GetString(int resId) => Resources.GetString(resId);

        public void StartActivity(System.Type type) => StartActivity(new Intent(this, type));
    }

    public class ContextWrapper : Context
    {
        Context mBase;

        public ContextWrapper() { }
        public ContextWrapper(Context @base) { mBase = @base; }
        protected ContextWrapper(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        protected virtual void AttachBaseContext(Context @base)
        {
            if (mBase != null)
                throw new Java.Lang.IllegalStateException("Base context already set");
            mBase = @base;
        }

        internal void AttachBase(Context @base) => AttachBaseContext(@base);

        // An app object the device has not attached yet (built with `new`) still works against the application's context.
        public Context BaseContext => mBase ?? Android.Runtime.DeviceHost.AppContext;

        /// <summary>
        /// Because BaseContext falls back to the application's context, these forwards work on a
        /// wrapper that was never attached; on Android such a wrapper's base is null and these
        /// calls throw a NullPointerException.
        /// </summary>
        public override Context ApplicationContext => BaseContext.ApplicationContext;
        public override string PackageName => BaseContext.PackageName;
        public override Android.Content.Res.Resources Resources => BaseContext.Resources;
        public override Android.Content.Res.AssetManager Assets => BaseContext.Assets;
        public override Android.Content.PM.PackageManager PackageManager => BaseContext.PackageManager;
        public override ContentResolver ContentResolver => BaseContext.ContentResolver;
        public override Android.Content.PM.ApplicationInfo ApplicationInfo => BaseContext.ApplicationInfo;
        public override Android.OS.Looper MainLooper => BaseContext.MainLooper;
        public override Java.IO.File FilesDir => BaseContext.FilesDir;
        public override Java.IO.File CacheDir => BaseContext.CacheDir;
        public override Java.IO.File ExternalCacheDir => BaseContext.ExternalCacheDir;
        public override Java.Lang.Object GetSystemService(string name) => BaseContext.GetSystemService(name);
        public override void StartActivity(Intent intent) => BaseContext.StartActivity(intent);
        public override ComponentName StartService(Intent service) => BaseContext.StartService(service);
        public override void SendBroadcast(Intent intent) => BaseContext.SendBroadcast(intent);
        public override Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => BaseContext.RegisterReceiver(receiver, filter);
        public override void UnregisterReceiver(BroadcastReceiver receiver) => BaseContext.UnregisterReceiver(receiver);
        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => BaseContext.GetSharedPreferences(name, mode);
        public override Android.Content.PM.Permission CheckSelfPermission(string permission) => BaseContext.CheckSelfPermission(permission);
    }

    // The device's own context behind the application, its activities and services.
    internal sealed class ContextImpl : Context
    {
        readonly Android.App.Application app;
        readonly Android.Content.PM.PackageManager packageManager = new Android.Content.PM.DevicePackageManager();
        readonly ContentResolver contentResolver = new ContentResolver();

        internal ContextImpl(Android.App.Application app) { this.app = app; }

        public override Context ApplicationContext => app;
        public override string PackageName => Android.Runtime.DeviceHost.PackageName;
        public override Android.Content.Res.Resources Resources => Android.Content.Res.Resources.Instance;
        public override Android.Content.Res.AssetManager Assets => Resources.Assets;
        public override Android.Content.PM.PackageManager PackageManager => packageManager;
        public override ContentResolver ContentResolver => contentResolver;
        public override Android.Content.PM.ApplicationInfo ApplicationInfo => new Android.Content.PM.ApplicationInfo(PackageName, Android.Runtime.DeviceHost.AppAssembly?.Location);
        public override Android.OS.Looper MainLooper => Android.OS.Looper.MainLooper;
        public override Java.IO.File FilesDir => Dir(Android.Runtime.DeviceHost.FilesDir);
        public override Java.IO.File CacheDir => Dir(System.IO.Path.Combine(Android.Runtime.DeviceHost.DataDir, "cache"));
        public override Java.IO.File ExternalCacheDir => Dir(System.IO.Path.Combine(Android.Runtime.DeviceHost.ExternalDir, "Android", "data", PackageName, "cache"));

        static Java.IO.File Dir(string path)
        {
            System.IO.Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public override Java.Lang.Object GetSystemService(string name) => Android.Runtime.DeviceHost.GetSystemService(this, name);
        public override void StartActivity(Intent intent) => Android.App.AppRuntime.StartActivity(null, intent, -1);
        public override ComponentName StartService(Intent service) => Android.App.AppRuntime.StartService(service);
        public override void SendBroadcast(Intent intent) => Android.App.AppRuntime.SendBroadcast(intent);
        public override Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => Android.App.AppRuntime.RegisterReceiver(receiver, filter);
        public override void UnregisterReceiver(BroadcastReceiver receiver) => Android.App.AppRuntime.UnregisterReceiver(receiver);
        /// <summary>
        /// The mode is ignored in this stub; current Android versions reject the world-readable and
        /// world-writeable modes with a SecurityException.
        /// </summary>
        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferencesFile.Get(name);
        public override Android.Content.PM.Permission CheckSelfPermission(string permission) => Android.Runtime.DeviceHost.CheckPermission(permission);
    }
}
