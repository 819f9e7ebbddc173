/*
 * Runs an action that needs one runtime permission. If the permission is already granted, the
 * action runs at once. Otherwise a thread requests it on the UI thread and blocks on a monitor
 * until OnRequestPermissionsResult pulses it. The result then selects either the sensitive action
 * or the denied action, and the activity is notified through IOnDoSensitiveActionResult. The
 * activity is held only through a weak reference.
 */
using System;
using System.Threading;
using Android;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Android.Views;

namespace Frontend.Helpers
{
    public class PermissionChecker 
    {
        /// <summary>
        /// Starts false and is only ever set to true, by a granted result.
        /// </summary>
        private bool _isPermissionGranted; // default
        private WeakReference<AppCompatActivity> _contextReference;
        private String _permission;
	    private readonly object _locker = new object();

		/// <summary>
		/// What to do if there is need to show permission request, why we need it.
		/// </summary>
		private String _textToExplain;
	    /// <summary>
	    /// Action that needs permission.
	    /// </summary>
	    private Action _sensetiveAction;
        /// <summary>
        /// What to do, if permission was denied
        /// </summary>
	    private Action _actionOnPermissionDenied;

		public PermissionChecker (AppCompatActivity context, string permission, string textToExplain, 
			Action sensetiveAction, Action actionOnPermissionDenied) {
            _isPermissionGranted = false;
            _contextReference = new WeakReference<AppCompatActivity>(context);
            _permission = permission;
            _textToExplain = textToExplain;
            _sensetiveAction = sensetiveAction;
            _actionOnPermissionDenied = actionOnPermissionDenied;
		}

        /// <summary>
        /// When already granted, the action runs on the calling thread. On the main looper, the
        /// wait moves to a new thread so the UI thread stays free to show the request. From any
        /// other thread, the caller itself blocks. The activity must implement
        /// IOnDoSensitiveActionResult, or the notifying call throws.
        /// </summary>
        public void DoTheSensetiveAction() {
            AppCompatActivity context;
            _contextReference.TryGetTarget(out context);
            if (context == null) {
                (context as IOnDoSensitiveActionResult)?.OnSensitiveActionCompleted(this);
                return;
            }
            if (ContextCompat.CheckSelfPermission(context, _permission) == (int) Permission.Granted) {
                _sensetiveAction();
                (context as IOnDoSensitiveActionResult).OnSensitiveActionCompleted(this);
                return;
            }
            if (Looper.MyLooper() == Looper.MainLooper) {
                var thread = new Thread(() => { 
                    lock(_locker)
                        DoTheWork(context);
                        });
                thread.Start();
            }
            else
                lock(_locker)
                    DoTheWork(context);
        }

        /// <summary>
        /// Runs while holding _locker, and the lock stays held from posting the request until Wait
        /// releases it. OnRequestPermissionsResult must take the same lock to pulse, so its pulse
        /// cannot arrive before this thread is waiting.
        /// </summary>
        private void DoTheWork(AppCompatActivity context) {

            Android.Util.Log.Info("[PER]", "Permissoion started in thread " + Thread.CurrentThread.Name);
            context.RunOnUiThread(() => { RequestPermissionRationale(context, _permission, _textToExplain, _actionOnPermissionDenied); });

            Monitor.Wait(_locker); // here we hang
            
            Android.Util.Log.Info("[PER]", "Permissoion checker thread unlocked by decision. Is PermissionString granted " + _isPermissionGranted);

            if (_isPermissionGranted) {
                _sensetiveAction();
            }
            else {
                _actionOnPermissionDenied();
            }

            (context as IOnDoSensitiveActionResult).OnSensitiveActionCompleted(this);
        }



        /// <summary>
        /// Requests just this one permission under request code 1.
        /// </summary>
        private void RequestPermissionRationale(AppCompatActivity context, String permission, String textToExplain, Action actionOnPermissionDenied) {
            ActivityCompat.ShouldShowRequestPermissionRationale(context, permission);
            ActivityCompat.RequestPermissions(context, new [] { permission }, 1);
        }

        /// <summary>
        /// Only the first grant result counts, and an empty array leaves the flag false, so the
        /// denied action runs. PulseAll wakes the thread waiting in DoTheWork.
        /// </summary>
        public void OnRequestPermissionsResult(AppCompatActivity context, int requestCode, string[] permissions, Permission[] grantResults) {
            if (grantResults.Length > 0 && grantResults[0] == Permission.Granted) {
                _isPermissionGranted = true;
            }
            lock (_locker) {
                Monitor.PulseAll(_locker);
            }
        }

        /// <summary>
        /// Always set this property, so checker knows what rights to check
        /// </summary>
        /// <value>The permission string.</value>
        public String PermissionString
        {
            get { return _permission; }
            set { _permission = value; }
        }

    }
}
