// Stand-in of Android.App.Activity: a screen the stand-in device creates, moves through its lifecycle on the main looper and keeps on its back stack.
using System.Collections.Generic;
using Android.Content;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    public class Activity : Android.Views.ContextThemeWrapper
    {
        internal enum State { Initialized, Created, Started, Resumed, Paused, Stopped, Destroyed }

        internal State state = State.Initialized;
        internal Activity resultTo;
        internal int requestCode = -1;
        internal Result resultCode = Result.Canceled;
        internal Intent resultData;
        internal readonly List<System.Action> pendingResults = new List<System.Action>();
        internal readonly List<System.Action> pendingLayouts = new List<System.Action>();
        internal Android.Views.IMenu optionsMenu;
        internal Android.Content.PM.LaunchMode launchMode;

        Android.Views.Window window;
        string title;

        public Activity() { }
        /// <summary>
        /// Both arguments are ignored in this stub, unlike Xamarin, where this constructor wraps
        /// the given Java object handle.
        /// </summary>
        protected Activity(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }

        internal void Attach(Application app, Intent intent, Activity resultTo, int requestCode, Android.Content.PM.LaunchMode launchMode)
        {
            AttachBase(app.BaseContext);
            Application = app;
            Intent = intent;
            this.resultTo = resultTo;
            this.requestCode = requestCode;
            this.launchMode = launchMode;
        }

        public Intent Intent { get; set; }
        public Application Application { get; private set; }
        public bool IsFinishing { get; internal set; }
        public bool IsDestroyed => state == State.Destroyed;
        public override Context ApplicationContext => Application ?? base.ApplicationContext;

        public string Title
        {
            // With no title set, this stub gives the class name, unlike Android, where the title
            // defaults to the activity's label from the manifest.
            get => title ?? GetType().Name;
            set => title = value;
        }

        public void SetTitle(int titleId) => Title = GetString(titleId);

        public ComponentName ComponentName => new ComponentName(this, GetType());

        // ---- content (views come from the stand-in's Android.Views) ----

        /// <summary>The root view given to SetContentView (null until then); the screen shows Window.DecorView, which wraps it.</summary>
        public Android.Views.View ContentView { get; private set; }

        public Android.Views.Window Window => window ?? (window = new Android.Views.Window(this));

        public Android.Views.IWindowManager WindowManager => Window.WindowManager;
        public Android.Views.LayoutInflater LayoutInflater => Android.Views.LayoutInflater.From(this);
        public Android.Views.MenuInflater MenuInflater => new Android.Views.MenuInflater(this);

        public virtual void SetContentView(int layoutResID) => SetContentView(LayoutInflater.Inflate(layoutResID, Window.DecorView as Android.Views.ViewGroup, false));

        public virtual void SetContentView(Android.Views.View view)
        {
            ContentView = view;
            Window.SetContentView(view);
        }

        public virtual Android.Views.View FindViewById(int id) => Window.FindViewById(id);

        public Android.Views.View CurrentFocus => Window.CurrentFocus;

        public T FindViewById<T>(int id) where T : Android.Views.View => (T)FindViewById(id);

        public void RunOnUiThread(System.Action action)
        {
            if (Android.Runtime.DeviceHost.IsMainThread)
                action();
            else
                Android.Runtime.DeviceHost.Post(action);
        }

        public void RunOnUiThread(Java.Lang.IRunnable action) => RunOnUiThread(action.Run);

        // ---- lifecycle (the device calls these; the base versions tell the application's lifecycle callbacks) ----

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) => AppRuntime.App?.DispatchActivityCreated(this, savedInstanceState);
        protected virtual void OnStart() => AppRuntime.App?.DispatchActivityStarted(this);
        protected virtual void OnRestart() { }
        protected virtual void OnPostCreate(Android.OS.Bundle savedInstanceState) { }
        protected virtual void OnResume() => AppRuntime.App?.DispatchActivityResumed(this);
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() => AppRuntime.App?.DispatchActivityPaused(this);
        protected virtual void OnStop() => AppRuntime.App?.DispatchActivityStopped(this);
        protected virtual void OnDestroy() => AppRuntime.App?.DispatchActivityDestroyed(this);
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnUserLeaveHint() { }
        /// <summary>
        /// In this stub, saving only tells the application's callbacks and restoring does nothing,
        /// unlike Android, whose base methods also save and restore the window's view hierarchy
        /// state.
        /// </summary>
        protected virtual void OnSaveInstanceState(Android.OS.Bundle outState) => AppRuntime.App?.DispatchActivitySaveInstanceState(this, outState);
        protected virtual void OnRestoreInstanceState(Android.OS.Bundle savedInstanceState) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }

        internal void PerformCreate(Android.OS.Bundle state) { OnCreate(state); this.state = State.Created; }
        internal void PerformStart()
        {
            OnStart();
            state = State.Started;
            pendingLayouts.ForEach(layout => layout());
            pendingLayouts.Clear();
        }
        internal void PerformRestart() { OnRestart(); }
        internal void PerformPostCreate(Android.OS.Bundle state) => OnPostCreate(state);
        internal void PerformRestoreInstanceState(Android.OS.Bundle state) => OnRestoreInstanceState(state);
        internal void PerformSaveInstanceState(Android.OS.Bundle outState) => OnSaveInstanceState(outState);
        internal void PerformResume() { OnResume(); state = State.Resumed; OnPostResume(); }
        internal void PerformPause() { OnPause(); state = State.Paused; }
        internal void PerformStop() { OnStop(); state = State.Stopped; }
        internal void PerformDestroy() { OnDestroy(); state = State.Destroyed; }
        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        internal void PerformUserLeaveHint() => OnUserLeaveHint();
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        // ---- navigation ----

        public virtual void OnBackPressed() => Finish();

        public virtual void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            Android.Runtime.DeviceHost.Post(() => AppRuntime.FinishActivity(this));
        }


        public virtual void Recreate() => Android.Runtime.DeviceHost.Post(() => AppRuntime.Recreate(this));

        public override void StartActivity(Intent intent) => AppRuntime.StartActivity(this, intent, -1);

        public virtual void StartActivityForResult(Intent intent, int requestCode) => AppRuntime.StartActivity(this, intent, requestCode);

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent data)
        {
            this.resultCode = resultCode;
            resultData = data;
        }

        // ---- options menu ----

        public virtual bool OnCreateOptionsMenu(Android.Views.IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(Android.Views.IMenuItem item) => false;
        public virtual void InvalidateOptionsMenu() => Android.Runtime.DeviceHost.Post(() => AppRuntime.CreateOptionsMenu(this));

        /// <summary>The options menu the device built with OnCreateOptionsMenu (null before the first resume).</summary>
        public Android.Views.IMenu OptionsMenu => optionsMenu;

        // ---- runtime permissions ----

        public void RequestPermissions(string[] permissions, int requestCode) => AppRuntime.RequestPermissions(this, permissions, requestCode);

        public bool ShouldShowRequestPermissionRationale(string permission) => Android.Runtime.DeviceHost.PermissionState(permission) == "denied";

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }

        internal void PerformRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) => OnRequestPermissionsResult(requestCode, permissions, grantResults);

        public override string ToString() => GetType().FullName + "@" + GetHashCode().ToString("x");
    }
}
