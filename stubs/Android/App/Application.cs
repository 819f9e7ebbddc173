// Stand-in of Android.App.Application and the manifest attributes ([Application], [Activity], [Service], [IntentFilter], [MetaData]) the device reads.
using System.Collections.Generic;
using Android.Content;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        public Application() { }
        public Application(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        /// <summary>The application object of the running app (Xamarin's Application.Context).</summary>
        public static Context Context => Android.Runtime.DeviceHost.AppContext;

        public override Context ApplicationContext => this;

        public virtual void OnCreate() { }
        /// <summary>
        /// Empty here, whereas Android's Application.onConfigurationChanged forwards the change to
        /// the component callbacks registered on it; this stub keeps no such callbacks.
        /// </summary>
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }

        public interface IActivityLifecycleCallbacks : Android.Runtime.IJavaObject
        {
            void OnActivityCreated(Activity activity, Android.OS.Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Android.OS.Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }

        /// <summary>
        /// This stub has only the register call, while Android's Application also offers
        /// UnregisterActivityLifecycleCallbacks, so a callback added here stays for the life of
        /// this object.
        /// </summary>
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (callbacks)
                callbacks.Add(callback);
        }

        void Dispatch(System.Action<IActivityLifecycleCallbacks> call)
        {
            IActivityLifecycleCallbacks[] list;
            lock (callbacks)
                list = callbacks.ToArray();
            foreach (var c in list)
                call(c);
        }

        internal void DispatchActivityCreated(Activity a, Android.OS.Bundle state) => Dispatch(c => c.OnActivityCreated(a, state));
        internal void DispatchActivityStarted(Activity a) => Dispatch(c => c.OnActivityStarted(a));
        internal void DispatchActivityResumed(Activity a) => Dispatch(c => c.OnActivityResumed(a));
        internal void DispatchActivityPaused(Activity a) => Dispatch(c => c.OnActivityPaused(a));
        internal void DispatchActivityStopped(Activity a) => Dispatch(c => c.OnActivityStopped(a));
        internal void DispatchActivitySaveInstanceState(Activity a, Android.OS.Bundle state) => Dispatch(c => c.OnActivitySaveInstanceState(a, state));
        internal void DispatchActivityDestroyed(Activity a) => Dispatch(c => c.OnActivityDestroyed(a));
    }

    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    public sealed class ApplicationAttribute : System.Attribute
    {
        public ApplicationAttribute() { }

        public bool Debuggable { get; set; }
        public string Icon { get; set; }
        public string Label { get; set; }
        public string Name { get; set; }
        public string Theme { get; set; }
    }

    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : System.Attribute
    {
        public ActivityAttribute() { }

        public bool MainLauncher { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Name { get; set; }
        public string Theme { get; set; }
        public bool Exported { get; set; }
        public bool NoHistory { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Android.Views.SoftInput WindowSoftInputMode { get; set; }
        public System.Type ParentActivity { get; set; }
    }

    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ServiceAttribute : System.Attribute
    {
        public ServiceAttribute() { }

        public bool Enabled { get; set; } = true;
        public bool Exported { get; set; }
        public string Name { get; set; }
        public string Permission { get; set; }
        public string Process { get; set; }
    }

    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class IntentFilterAttribute : System.Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
    }

    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
    public sealed class MetaDataAttribute : System.Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }

        public string Name { get; }
        public string Value { get; set; }
        public string Resource { get; set; }
    }
}
