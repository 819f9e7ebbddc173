using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.LogFolder;
using BackendLibrary.UtilsFolder;
using BackendLibrary.Utils.i18n;
using Frontend.Customviews;
using Frontend.Helpers;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using DialogFragment = Android.Support.V4.App.DialogFragment;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace Frontend
{
    /// <summary>
    /// Base of the app's screens: toolbar with the points item, navigation drawer (info, settings,
    /// debug), bottom navigation buttons, image loading, backend update dispatch, loading
    /// indicator, permission results. Keeps LpFrontend.Context on the screen in front.
    /// </summary>
    public class BaseActivity : AppCompatActivity, IOnDoSensitiveActionResult
    {
        private const string ProgressValueKey = "PROGRESS_BAR_VALUE";
        private const int DoubleClickDelayMs = 1000;
        private const int DefaultActionBarHeightDp = 56;

        private static readonly List<BaseActivity> AliveActivities = new List<BaseActivity>();
        private static FastBitmapCache _bitmapCache;
        private static AlertDialog _progressDialog;

        private readonly List<PermissionChecker> _permissionCheckers = new List<PermissionChecker>();
        private TextView _pointsTextView;

        /// <summary>
        /// Shows the points in the toolbar; each screen sets it in OnCreate.
        /// </summary>
        protected bool _showPointsAction;

        /// <summary>
        /// False between OnSaveInstanceState and the next resume, when no dialog can be added.
        /// </summary>
        protected bool _canShowDialog = true;

        /// <summary>
        /// Bitmap cache shared by all screens and card lists, sized to an eighth of the memory the
        /// process may use (in KB).
        /// </summary>
        public static FastBitmapCache BitmapCache
        {
            get
            {
                if (_bitmapCache == null)
                {
                    _bitmapCache = new FastBitmapCache((int)(Java.Lang.Runtime.GetRuntime().MaxMemory() / 1024 / 8));
                }
                return _bitmapCache;
            }
        }

        public NavigationButtonsView NavigationButtons { get; set; }

        public bool CanShowDialog
        {
            get { return _canShowDialog && !IsFinishing; }
        }

        #region Lifecycle

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            LpFrontend.Context = this;
            _canShowDialog = true;
            lock (AliveActivities)
            {
                AliveActivities.Add(this);
            }
        }

        /// <summary>
        /// After the layout is set the toolbar and drawer are built and the navigation buttons view
        /// with id navigation_buttons (if the layout has one) is bound.
        /// </summary>
        public override void SetContentView(int layoutResID)
        {
            base.SetContentView(layoutResID);
            InitNavigation();

            var navigationButtons = FindViewById(Resource.Id.navigation_buttons) as NavigationButtonsView;
            if (navigationButtons != null)
            {
                NavigationButtons = navigationButtons;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            LpFrontend.Context = this;
            _canShowDialog = true;
        }

        protected override void OnResumeFragments()
        {
            base.OnResumeFragments();
            _canShowDialog = true;
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            _canShowDialog = false;
            base.OnSaveInstanceState(outState);
        }

        protected override void OnNewIntent(Android.Content.Intent intent)
        {
            base.OnNewIntent(intent);
            // Screens read their extras from Intent, so the new one replaces the old.
            Intent = intent;
        }

        protected override void OnDestroy()
        {
            lock (AliveActivities)
            {
                AliveActivities.Remove(this);
            }
            _permissionCheckers.Clear();
            base.OnDestroy();
        }

        #endregion

        #region Navigation

        /// <summary>
        /// A toolbar with id toolbar becomes the action bar; a drawer_container gets the navigation
        /// rows.
        /// </summary>
        protected virtual void InitNavigation()
        {
            var toolbar = FindViewById(Resource.Id.toolbar) as Toolbar;
            if (toolbar != null)
            {
                SetSupportActionBar(toolbar);
            }

            var drawerContainer = FindViewById(Resource.Id.drawer_container) as ViewGroup;
            if (drawerContainer != null)
            {
                drawerContainer.RemoveAllViews();
                AddNavigationRow(drawerContainer, Resource.Id.menu_info, FontsLoader.IconFontSymbols.Info, I18N.NAVIGATION_ABOUT_US,
                    () => LpBackend.Instance.OnClickedInfoButtonOnMainScreen());
                AddNavigationRow(drawerContainer, Resource.Id.menu_settings, FontsLoader.IconFontSymbols.Settings, I18N.NAVIGATION_SETTINGS,
                    () => LpBackend.Instance.Frontend.ShowSettingsScreen());
                AddNavigationRow(drawerContainer, Resource.Id.menu_techsupport, FontsLoader.IconFontSymbols.TechSupport, I18N.NAVIGATION_TECHSUPPORT,
                    () => LpBackend.Instance.Frontend.ShowTechsupportScreen());
                if (LpBackend.Instance.PlatformConfiguration.IsDebugConfiguration)
                {
                    AddNavigationRow(drawerContainer, Resource.Id.menu_debug, FontsLoader.IconFontSymbols.Debug, "Debug",
                        () => LpBackend.Instance.Frontend.ShowDebugScreen());
                }
            }
        }

        private void AddNavigationRow(ViewGroup container, int rowId, string iconSymbol, string title, Action action)
        {
            var row = LayoutInflater.Inflate(Resource.Layout.navigation_drawer_row, container, false);
            row.Id = rowId;
            row.FindViewById<TextView>(Resource.Id.navigation_row_icon).SetIconFontSymbol(iconSymbol);
            row.FindViewById<TextView>(Resource.Id.navigation_row_title).Text = title;
            row.Click += (sender, args) =>
            {
                var drawerLayout = FindViewById(Resource.Id.drawer_layout) as DrawerLayout;
                if (drawerLayout != null)
                {
                    drawerLayout.CloseDrawers();
                }
                action();
            };
            container.AddView(row);
        }

        /// <summary>
        /// The menu holds the points item (shown when the screen asks for it) and the hidden
        /// search_favorite_button_menu item that some screens fill with their own action view.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_new, menu);

            var pointsItem = menu.FindItem(Resource.Id.points);
            var pointsView = LayoutInflater.Inflate(Resource.Layout.top_points_main, null);
            _pointsTextView = pointsView.FindViewById<TextView>(Resource.Id.text_points);
            var coinView = pointsView.FindViewById<TextView>(Resource.Id.icon_points);
            coinView.SetTypeface(FontsLoader.LoadTypeface(this, FontsLoader.CoinFontFilename), TypefaceStyle.Normal);
            coinView.Text = FontsLoader.IconFontSymbols.Coin;
            pointsItem.SetActionView(pointsView);
            pointsItem.SetVisible(NeedToShowPoints());
            ShowPoints();

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private bool NeedToShowPoints()
        {
            return _showPointsAction && LpBackend.IsEngineRunning() && !LpBackend.Instance.IsFeatureActive("hide_points_everywhere");
        }

        /// <summary>
        /// Shows the current points in the toolbar.
        /// </summary>
        public void UpdatePoints()
        {
            RunOnUiThread(ShowPoints);
        }

        private void ShowPoints()
        {
            if (_pointsTextView != null)
            {
                _pointsTextView.Text = LpBackend.Instance.Points.ToString();
            }
        }

        public virtual ApplicationScreenType GetCurrentScreenType()
        {
            return LpFrontend.CurrentScreenType;
        }

        #endregion

        #region Backend updates

        /// <summary>
        /// Hands an update bundle of the backend ("UPDATE_TYPE" and its data) to every screen
        /// alive, on the main thread.
        /// </summary>
        public static void DispatchUpdate(Bundle bundle)
        {
            new Handler(Looper.MainLooper).Post(() =>
            {
                List<BaseActivity> activities;
                lock (AliveActivities)
                {
                    activities = AliveActivities.ToList();
                }
                foreach (var activity in activities)
                {
                    if (!activity.IsFinishing)
                    {
                        activity.HandleUpdate(bundle);
                    }
                }
            });
        }

        public static Bundle CreateProgressBarUpdate(int progressValue)
        {
            var bundle = new Bundle();
            bundle.PutInt(Consts.UpdateType, Consts.UpdateProgressBar);
            bundle.PutInt(ProgressValueKey, progressValue);
            return bundle;
        }

        private void HandleUpdate(Bundle bundle)
        {
            try
            {
                if (bundle.GetInt(Consts.UpdateType, -1) == Consts.UpdateProgressBar)
                {
                    OnProgressBarUpdated(bundle.GetInt(ProgressValueKey));
                }
                else
                {
                    OnContentUpdated(bundle);
                }
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("Can't update " + GetType().Name, e);
            }
        }

        /// <summary>
        /// Called with the backend's update bundle; a screen refreshes what the update type and
        /// card id concern.
        /// </summary>
        protected virtual void OnContentUpdated(Bundle bundle = null)
        {
            if (bundle != null && bundle.GetInt(Consts.UpdateType, -1) == Consts.UpdateScreen)
            {
                ShowPoints();
            }
        }

        protected virtual void OnProgressBarUpdated(int progressValue)
        {
        }

        /// <summary>
        /// One loading indicator for the whole app, on the screen in front; a new text replaces the
        /// one shown.
        /// </summary>
        public static void ShowProgressCircle(string text)
        {
            new Handler(Looper.MainLooper).Post(() =>
            {
                DismissProgressCircle();
                var activity = LpFrontend.Context as BaseActivity;
                if (activity == null || activity.IsFinishing)
                {
                    return;
                }
                _progressDialog = new AlertDialog.Builder(activity)
                    .SetMessage(text)
                    .SetCancelable(false)
                    .Create();
                _progressDialog.Show();
            });
        }

        public static void RemoveProgressCircle()
        {
            new Handler(Looper.MainLooper).Post(DismissProgressCircle);
        }

        private static void DismissProgressCircle()
        {
            if (_progressDialog != null)
            {
                _progressDialog.Dismiss();
                _progressDialog = null;
            }
        }

        #endregion

        #region Images

        protected void LoadLPImage(ImageView imageView, LPImage lpImage, Consts.ImageTypesToLoad imageType)
        {
            LoadImage(imageView, lpImage != null && lpImage.IsLoaded() ? lpImage.Image : null, imageType);
        }

        /// <summary>
        /// Decodes the bytes off the main thread and puts the picture into the view (as its
        /// background for BackgroundImage). No bytes clear the view.
        /// </summary>
        public async void LoadImage(ImageView imageView, byte[] imageBytes, Consts.ImageTypesToLoad imageType)
        {
            if (imageView == null)
            {
                return;
            }

            try
            {
                Bitmap bitmap = imageBytes == null ? null : await BitmapCache.LoadScaledDownBitmapForDisplayAsync(imageBytes);

                if (imageType == Consts.ImageTypesToLoad.BackgroundImage)
                {
                    imageView.SetBackgroundDrawable(bitmap == null ? null : new BitmapDrawable(Resources, bitmap));
                }
                else
                {
                    imageView.SetImageBitmap(bitmap);
                }
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("Can't load image into " + GetType().Name, e);
            }
        }

        protected void LoadHtmlToWebView(string html, WebView webView)
        {
            webView.LoadDataWithBaseURL(null, html, "text/html", "UTF-8", null);
        }

        #endregion

        #region Screen and input

        protected int GetScreenWidthPx()
        {
            return Resources.DisplayMetrics.WidthPixels;
        }

        /// <summary>
        /// Screen height less the status bar.
        /// </summary>
        protected int GetUsableScreenHeightPx()
        {
            int statusBarHeight = 0;
            int resourceId = Resources.GetIdentifier("status_bar_height", "dimen", "android");
            if (resourceId > 0)
            {
                statusBarHeight = Resources.GetDimensionPixelSize(resourceId);
            }
            return Resources.DisplayMetrics.HeightPixels - statusBarHeight;
        }

        protected int GetActionBarHeight()
        {
            if (SupportActionBar != null && SupportActionBar.Height > 0)
            {
                return SupportActionBar.Height;
            }
            return (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, DefaultActionBarHeightDp, Resources.DisplayMetrics);
        }

        protected void HideSoftKeyboard()
        {
            var inputMethodManager = (InputMethodManager)GetSystemService(InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(Window.DecorView.WindowToken, HideSoftInputFlags.None);
        }

        /// <summary>
        /// Disables the view for a second, so a second tap does not repeat the action.
        /// </summary>
        protected void PreventViewDoubleClick(View view)
        {
            view.Enabled = false;
            new Handler(Looper.MainLooper).PostDelayed(() => view.Enabled = true, DoubleClickDelayMs);
        }

        #endregion

        #region Application state

        /// <summary>
        /// A dialog is up on this screen: leaving the app now only minimizes it instead of closing
        /// it, and the dialog takes Back.
        /// </summary>
        protected bool PreventQuitingOnMinimazeDailogIsShowingNow
        {
            get
            {
                var fragments = SupportFragmentManager.Fragments;
                if (fragments == null)
                {
                    return false;
                }
                return fragments.OfType<DialogFragment>().Any(fragment => fragment.Dialog != null && fragment.Dialog.IsShowing);
            }
        }

        /// <summary>
        /// Removes the app's push notifications from the status bar.
        /// </summary>
        protected void CancellUnwatchedNotifications()
        {
            var notificationManager = GetSystemService(NotificationService) as NotificationManager;
            if (notificationManager != null)
            {
                notificationManager.CancelAll();
            }
        }

        /// <summary>
        /// Logs the key hash of the app's signature, which Facebook sign-in is configured with.
        /// </summary>
        protected void GetKeyHash()
        {
            try
            {
                var packageInfo = PackageManager.GetPackageInfo(PackageName, PackageInfoFlags.Signatures);
                foreach (var signature in packageInfo.Signatures)
                {
                    using (var sha = SHA1.Create())
                    {
                        LpLogger.LOG_D("KeyHash: " + Convert.ToBase64String(sha.ComputeHash(signature.ToByteArray())));
                    }
                }
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("Can't get key hash", e);
            }
        }

        #endregion

        #region Permissions

        /// <summary>
        /// The checker gets the answer to its permission request from OnRequestPermissionsResult.
        /// </summary>
        public void AddPermissionChecker(PermissionChecker checker)
        {
            lock (_permissionCheckers)
            {
                _permissionCheckers.Add(checker);
            }
        }

        public void OnSensitiveActionCompleted(PermissionChecker checker)
        {
            lock (_permissionCheckers)
            {
                _permissionCheckers.Remove(checker);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            List<PermissionChecker> checkers;
            lock (_permissionCheckers)
            {
                checkers = _permissionCheckers.ToList();
            }
            foreach (var checker in checkers)
            {
                if (permissions.Contains(checker.PermissionString) || permissions.Length == 0)
                {
                    checker.OnRequestPermissionsResult(this, requestCode, permissions, grantResults);
                }
            }
        }

        #endregion

        /// <summary>
        /// Screens alive, bottom to top.
        /// </summary>
        public static List<BaseActivity> GetAliveActivities()
        {
            lock (AliveActivities)
            {
                return AliveActivities.ToList();
            }
        }
    }
}
