/*
 * Turns each backend request into one of a few platform actions. StartScreen builds an explicit
 * intent with extras and hands it to StartIntent. ShowDialogFragment creates and shows a dialog
 * fragment. DispatchUpdate packs an update type and optional id into a Bundle for BaseActivity,
 * and other calls reach alive screens through BaseActivity.GetAliveActivities. Work that touches
 * screens runs through RunOnMainThread, which posts to the main looper and logs failures. The
 * static Context, read when each posted action runs, names the screen in front.
 * ConvertBitMatrixToByteArray is a small PNG encoder for QR codes sent as intent extras.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Content;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.BlackboxFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.Backend.ModelFolder.GiftCertificates;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Backend.Utils.QRCode;
using BackendLibrary.Frontend;
using BackendLibrary.LogFolder;
using BackendLibrary.SocialNetworks;
using BackendLibrary.SocialNetworks.Facebook;
using BackendLibrary.SocialNetworks.Odnoklassniki;
using BackendLibrary.SocialNetworks.Vkontakte;
using BackendLibrary.Utils.i18n;
using com.syvetor.partner.fenlenex.Screens;
using Frontend.Activities;
using Frontend.Activities.Common;
using Frontend.Activities.DigitalOrdering;
using Frontend.Constants;
using Frontend.Fragments;
using Frontend.Helpers;
using Frontend.Utils.Activitylifecyclecallbackscompat;
using Modules.DigitalOrdering;
using Modules.PaymentProcessing;
using TorriDor;
using TorriDor.Modules.SocialNetworks.Instagram;
using TorriDor.Utils;
using ActionType = Frontend.Fragments.WebViewDialogFragment.ActionType;
using Uri = Android.Net.Uri;

namespace Frontend
{
    /// <summary>
    /// The Android side of IFrontend: opens the screens the backend asks for, passes the backend's
    /// updates to the screens and does the device actions (call, browser, SMS, settings). The
    /// backend calls it from its worker threads, so all UI work is posted to the main thread.
    /// </summary>
    public class LpFrontend : IFrontend
    {
        /// <summary>
        /// Each QR module is drawn as an 8 by 8 pixel square.
        /// </summary>
        private const int QrModulePixels = 8;
        /// <summary>
        /// Light margin, in modules, added on every side of the code; QR readers expect this quiet
        /// zone.
        /// </summary>
        private const int QrQuietZoneModules = 4;

        /// <summary>
        /// Static, so the value outlives any one frontend instance and is kept while the backend is
        /// not yet initialized.
        /// </summary>
        private static ApplicationScreenType _currentScreenType = ApplicationScreenType.Default;
        /// <summary>
        /// Static, so the auto-start check runs at most once per process.
        /// </summary>
        private static bool _autoStartSettingsChecked;

        /// <summary>
        /// The activity in front (kept by BaseActivity and the lifecycle listener), or the
        /// application when none is.
        /// </summary>
        public static Context Context { get; set; }

        public static ActivityLifeCycleListener ActivityLifeCycleListener { get; set; }

        /// <summary>
        /// Set by the loading and main screens; the backend's own CurrentScreenType follows it.
        /// </summary>
        public static ApplicationScreenType CurrentScreenType
        {
            get { return _currentScreenType; }
            set
            {
                _currentScreenType = value;
                // Before the backend is initialized only the local field changes;
                // GetCurrentScreenType falls back to it.
                if (LpBackend.IsInitialized())
                {
                    LpBackend.Instance.CurrentScreenType = value;
                }
            }
        }

        #region Static helpers

        /// <summary>
        /// After Android killed the process the app is started again from its launcher, so the
        /// loading screen brings the reloaded model up.
        /// </summary>
        public static void RestartFrontendAfterSystemKilling()
        {
            RunOnMainThread(() =>
            {
                // The application context is used because no activity may be alive. Starting from
                // it requires NewTask, and ClearTask drops whatever the task still holds, so
                // StartApplication becomes the only screen.
                var context = Application.Context;
                var intent = new Intent(context, typeof(StartApplication));
                intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                context.StartActivity(intent);
            });
        }

        public static void LogTasksAndBackStackStatistics(Context context, string place)
        {
            // Joins the alive screens' class names in the order GetAliveActivities returns them,
            // for example "MainScreenActivity > CardActivity".
            var screens = string.Join(" > ", BaseActivity.GetAliveActivities().Select(activity => activity.GetType().Name));
            // A null context leaves the class name out, so the line starts with the place.
            LpLogger.LOG_D((context == null ? "" : context.GetType().Name) + " " + place + "; screens: " + screens);
        }

        public static void DumpMemory()
        {
            var runtime = Java.Lang.Runtime.GetRuntime();
            // The runtime reports bytes, divided by 1024 with integer division, and used memory is
            // total minus free. For example, 48 MB total with 16 MB free logs used 32768 kb.
            LpLogger.LOG_D("Memory: used " + (runtime.TotalMemory() - runtime.FreeMemory()) / 1024 + " kb, total "
                           + runtime.TotalMemory() / 1024 + " kb, max " + runtime.MaxMemory() / 1024 + " kb");
        }

        /// <summary>
        /// Draws a QR matrix ([row, column], true = dark module) as a PNG picture with a quiet
        /// zone around it.
        /// </summary>
        public static byte[] ConvertBitMatrixToByteArray(bool[,] bits)
        {
            // The size comes from the row count alone, so the matrix is taken as square. A 21 by
            // 21 matrix gives 21 + 2×4 = 29 modules and 29×8 = 232 pixels a side.
            int modules = bits.GetLength(0) + 2 * QrQuietZoneModules;
            int size = modules * QrModulePixels;

            // One filter byte (0 = none) per row, then one grey byte per pixel.
            var raw = new byte[size * (size + 1)];
            // For 232 pixels the buffer holds 232 × 233 = 54056 bytes: each row is its filter byte
            // followed by 232 pixels.
            for (int y = 0; y < size; y++)
            {
                int rowStart = y * (size + 1);
                raw[rowStart] = 0;
                // Pixel row y maps to matrix row y/8 − 4, so the first 32 pixel rows give negative
                // rows and stay light; y = 40 gives row 1.
                int row = y / QrModulePixels - QrQuietZoneModules;
                for (int x = 0; x < size; x++)
                {
                    int column = x / QrModulePixels - QrQuietZoneModules;
                    // Anything outside the matrix on any side is light; inside it, true is dark.
                    bool dark = row >= 0 && column >= 0 && row < bits.GetLength(0) && column < bits.GetLength(1) && bits[row, column];
                    // In 8-bit greyscale, 0 is black and 255 is white.
                    raw[rowStart + 1 + x] = dark ? (byte)0 : (byte)255;
                }
            }

            using (var png = new MemoryStream())
            {
                // The fixed PNG file signature that every PNG file must start with.
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);

                // IHDR is 13 bytes: width, height, bit depth and colour type, then the
                // compression, filter and interlace bytes. Those last three stay 0, meaning the
                // standard methods and no interlacing.
                var header = new byte[13];
                WriteBigEndian(header, 0, size);
                WriteBigEndian(header, 4, size);
                header[8] = 8;  // bit depth
                header[9] = 0;  // greyscale
                WritePngChunk(png, "IHDR", header);

                using (var compressed = new MemoryStream())
                {
                    // leaveOpen true keeps compressed usable after the zlib stream is disposed.
                    // Disposing flushes the final block, so ToArray must come after the inner
                    // using ends.
                    using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
                    {
                        zlib.Write(raw, 0, raw.Length);
                    }
                    // All the image data goes into a single IDAT chunk.
                    WritePngChunk(png, "IDAT", compressed.ToArray());
                }

                // IEND carries no data and closes the file.
                WritePngChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        /// <summary>
        /// Writes one chunk: the data length as 4 big-endian bytes, the 4-letter type, the data,
        /// and a CRC over type and data. As PNG requires, the length is not part of the CRC.
        /// </summary>
        private static void WritePngChunk(Stream stream, string type, byte[] data)
        {
            var length = new byte[4];
            WriteBigEndian(length, 0, data.Length);
            stream.Write(length, 0, 4);

            var typeAndData = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
            {
                // Chunk types are ASCII letters, so each char fits in a byte; type must be exactly
                // four characters.
                typeAndData[i] = (byte)type[i];
            }
            Array.Copy(data, 0, typeAndData, 4, data.Length);
            stream.Write(typeAndData, 0, typeAndData.Length);

            var crc = new byte[4];
            // The uint CRC is cast to int only to reuse WriteBigEndian; the cast keeps the bit
            // pattern.
            WriteBigEndian(crc, 0, (int)Crc32(typeAndData));
            stream.Write(crc, 0, 4);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, int value)
        {
            // Most significant byte first, as PNG stores every number; 232 is written as 0, 0, 0,
            // 232.
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        /// <summary>
        /// Bitwise CRC-32 with the reflected polynomial 0xEDB88320, starting from all ones and
        /// inverted at the end, as PNG uses. It works one bit at a time rather than through a
        /// table.
        /// </summary>
        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return crc ^ 0xFFFFFFFF;
        }

        /// <summary>
        /// Opens the address in the device's browser (or the app that handles it).
        /// </summary>
        public static void OpenUrl(string url)
        {
            // When no app handles the address, StartIntent logs the failure and nothing opens.
            StartIntent(new Intent(Intent.ActionView, Uri.Parse(url)));
        }

        private static byte[] QrCodeBytes(string qrString)
        {
            // Null or empty text gives null bytes, so the screen receives a null QR extra.
            return string.IsNullOrEmpty(qrString) ? null : ConvertBitMatrixToByteArray(QRCodeGenerator.GenerateQrCodeBits(qrString));
        }

        private static void RunOnMainThread(Action action)
        {
            // The action is always posted, even from the main thread, so it runs after the current
            // message. Anything it reads, such as Context, is read at that later time.
            new Handler(Looper.MainLooper).Post(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    // An exception escaping a posted action would end the app on the main thread,
                    // so it is logged and dropped here.
                    LpLogger.LOG_E("LpFrontend: UI action failed", e);
                }
            });
        }

        private static Context CurrentContext
        {
            // Falls back to the application context when no screen has set Context.
            get { return Context ?? Application.Context; }
        }

        /// <summary>
        /// Starts the intent from the screen in front (from the application, in a new task, when no
        /// screen is).
        /// </summary>
        private static void StartIntent(Intent intent)
        {
            RunOnMainThread(() =>
            {
                var context = CurrentContext;
                // Starting an activity from a non-activity context needs the NewTask flag, or the
                // platform throws.
                if (!(context is Activity))
                {
                    intent.AddFlags(ActivityFlags.NewTask);
                }
                try
                {
                    context.StartActivity(intent);
                }
                catch (ActivityNotFoundException e)
                {
                    // For example, a dial or browse request on a device with no app for it. The
                    // failure is logged and nothing else happens.
                    LpLogger.LOG_W("No activity for " + intent.Action + " " + intent.DataString, e);
                }
            });
        }

        private static void StartScreen(Type activityType, Action<Intent> putExtras = null, ActivityFlags flags = 0)
        {
            // The intent is bound to the context current when the call is made, and extras are
            // added at once on the calling thread. StartIntent reads the context again when its
            // posted action runs.
            var intent = new Intent(CurrentContext, activityType);
            if (flags != 0)
            {
                intent.AddFlags(flags);
            }
            putExtras?.Invoke(intent);
            StartIntent(intent);
        }

        private static void ShowWebView(ActionType actionType, string firstPageUrl, string targetUrl, string message = null, int cardId = -1, bool isSecured = false)
        {
            // The web screen takes its whole setup from the bundle built by
            // WebViewDialogFragment.CreateArguments, passed on as extras.
            var arguments = WebViewDialogFragment.CreateArguments(actionType, firstPageUrl, targetUrl, message, cardId, isSecured);
            StartScreen(typeof(WebViewActivity), intent => intent.PutExtras(arguments));
        }

        private static void ShowDialogFragment(Func<global::Utils.SafeDialogFragment> createFragment)
        {
            // The fragment is created inside the posted action, so its construction also happens
            // on the main thread.
            RunOnMainThread(() => createFragment().ShowFragment());
        }

        private static void ShowToast(string text)
        {
            RunOnMainThread(() => Toast.MakeText(CurrentContext, text, ToastLength.Long).Show());
        }

        /// <summary>
        /// For the screens this build does not have yet: the user is told, the log records it.
        /// </summary>
        private static void ShowScreenNotAvailable(string screenName)
        {
            LpLogger.LOG_W("Screen not available yet: " + screenName);
            ShowToast(screenName + ": this screen is not available yet");
        }

        private static void DispatchUpdate(int updateType, int? cardId = null)
        {
            // Every update carries its type. The card id is added only when given, so whole-screen
            // updates carry no id key.
            var bundle = new Bundle();
            bundle.PutInt(Consts.UpdateType, updateType);
            if (cardId.HasValue)
            {
                bundle.PutInt(Consts.CardId, cardId.Value);
            }
            BaseActivity.DispatchUpdate(bundle);
        }

        private static void DismissFragments<T>() where T : Android.Support.V4.App.DialogFragment
        {
            RunOnMainThread(() =>
            {
                foreach (var activity in BaseActivity.GetAliveActivities())
                {
                    // Fragments can be null for an activity that has none added; such activities
                    // are skipped.
                    var fragments = activity.SupportFragmentManager.Fragments;
                    if (fragments == null)
                    {
                        continue;
                    }
                    // The fragments are copied into a list first, so dismissing them does not
                    // change the sequence being walked. DismissAllowingStateLoss also works after
                    // the activity has saved its state.
                    foreach (var fragment in fragments.OfType<T>().ToList())
                    {
                        fragment.DismissAllowingStateLoss();
                    }
                }
            });
        }

        private static string ToAndroidPermission(LpPermission permission)
        {
            switch (permission)
            {
                case LpPermission.PhoneState:
                    return Manifest.Permission.ReadPhoneState;
                case LpPermission.Accounts:
                    return Manifest.Permission.GetAccounts;
                // Every other value, Location included, maps to the fine location permission.
                default:
                    return Manifest.Permission.AccessFineLocation;
            }
        }

        #endregion

        #region Main screens

        public void ShowLoadingScreen()
        {
            // The start activities show the loading screen themselves; from any other screen the
            // loading screen is brought back without starting the application again.
            if (Context is StartActivity || Context is StartApplication)
            {
                return;
            }
            // With NewTask, ClearTop closes the screens above an existing StartActivity, and the
            // restart extra goes with the intent.
            StartScreen(typeof(StartActivity), intent => intent.PutExtra(Consts.FlagRestartApplication, true),
                ActivityFlags.ClearTop | ActivityFlags.NewTask);
        }

        public void ShowInfoScreen()
        {
            StartScreen(typeof(InfoScreenActivity));
        }

        public void ShowPersonalInfoScreen(bool canGoBack, WhenShow whenShow)
        {
            StartScreen(typeof(FormActivity), intent =>
            {
                intent.PutExtra(ConstantsFrontend.ApplicationScreenTypeNameExtra, (int)ApplicationScreenType.PersonalInfoScreen);
                // The extra is set to !canGoBack, so canGoBack false sends true.
                intent.PutExtra(ConstantsFrontend.ExitApplicationOnClosingActivityNameExtra, !canGoBack);
                intent.PutExtra(ConstantsFrontend.PersonalInfoScreenWhenShowNameExtra, (int)whenShow);
            });
        }

        /// <summary>
        /// The main screen is single-top: the screens above it are closed.
        /// </summary>
        public void ShowMainScreen()
        {
            // SingleTop with ClearTop reuses an existing main screen instead of stacking a second
            // one.
            StartScreen(typeof(MainScreenActivity), null, ActivityFlags.ClearTop | ActivityFlags.SingleTop);
        }

        public void ShowDebugScreen()
        {
            StartScreen(typeof(DebugActivity));
        }

        public void ShowSettingsScreen()
        {
            StartScreen(typeof(SettingsActivity));
        }

        public void ShowMainScreenFullSectionAndroid(Section section)
        {
            StartScreen(typeof(FullSectionActivity), intent => intent.PutExtra(ApplicationConsts.SECTION_ID, section.Id));
        }

        public void ShowTechsupportScreen()
        {
            StartScreen(typeof(TechSupportActivity));
        }

        public void ShowSlideshowScreen()
        {
            StartScreen(typeof(SlideshowActivity));
        }

        public void ShowSocialLoginScreen(bool backNavigationEnabled)
        {
            StartScreen(typeof(SocialLoginActivity), intent => intent.PutExtra(SocialLoginActivity.BackNavigationEnabledExtra, backNavigationEnabled));
        }

        public void RestartApplication()
        {
            // Sends the same intent as ShowLoadingScreen, but even when a start screen is in
            // front.
            StartScreen(typeof(StartActivity), intent => intent.PutExtra(Consts.FlagRestartApplication, true),
                ActivityFlags.ClearTop | ActivityFlags.NewTask);
        }

        public void ExitApplication()
        {
            // Takes the same route as a restart, with the exit extra instead of the restart one.
            StartScreen(typeof(StartActivity), intent => intent.PutExtra(Consts.FlagExitApplication, true),
                ActivityFlags.ClearTop | ActivityFlags.NewTask);
        }

        public ApplicationScreenType GetCurrentScreenType()
        {
            var activity = Context as BaseActivity;
            // The front screen answers for itself; without a BaseActivity in front, the stored
            // static value is returned.
            return activity != null ? activity.GetCurrentScreenType() : CurrentScreenType;
        }

        public bool CanShowDialogNow()
        {
            var activity = Context as BaseActivity;
            // False whenever no BaseActivity is in front, for example while only the application
            // context is set.
            return activity != null && activity.CanShowDialog;
        }

        public void NavigateBack()
        {
            RunOnMainThread(() =>
            {
                var activity = Context as Activity;
                if (activity != null)
                {
                    // Acts as if the user pressed back on the front screen. Does nothing when
                    // Context is not an activity.
                    activity.OnBackPressed();
                }
            });
        }

        /// <summary>
        /// Closes the screen in front and the one under it.
        /// </summary>
        public void NavigateBackTwoScreens()
        {
            RunOnMainThread(() =>
            {
                // Screens already finishing are left out, then the last two of the list are
                // finished. With three screens the second and third close; with only one, that one
                // closes.
                var activities = BaseActivity.GetAliveActivities().Where(activity => !activity.IsFinishing).ToList();
                foreach (var activity in activities.Skip(Math.Max(0, activities.Count - 2)))
                {
                    activity.Finish();
                }
            });
        }

        public void SetLoadingScreenProgressBarValue(int percent)
        {
            // Goes straight to the update channel, without RunOnMainThread.
            BaseActivity.DispatchUpdate(BaseActivity.CreateProgressBarUpdate(percent));
        }

        public void UpdatePoints()
        {
            RunOnMainThread(() =>
            {
                // Every alive screen is updated, not only the front one, so screens lower down
                // show the new points when the user returns to them.
                foreach (var activity in BaseActivity.GetAliveActivities())
                {
                    activity.UpdatePoints();
                }
            });
        }

        public void ClearCacheFromDebug()
        {
            BaseActivity.BitmapCache.EvictAll();
        }

        public ILpGoogleAnalyticsTracker GetLpGoogleAnalyticsTracker()
        {
            return LpGoogleAnalyticsTracker.Instance;
        }

        #endregion

        #region Updates of shown screens

        public void UpdateMainScreen(bool forceUpdate = false)
        {
            DispatchUpdate(Consts.UpdateScreen);
        }

        public void UpdatePreviewImage(Card card)
        {
            // Each image update carries the element's id under Consts.CardId, whatever the element
            // is; a menu category or ordering position id uses the same key.
            DispatchUpdate(Consts.UpdatePreviewImage, card.Id);
        }

        public void UpdateCategoryPreviewImage(MenuCategory menuCategory)
        {
            DispatchUpdate(Consts.UpdateCategoryPreviewImage, menuCategory.Id);
        }

        public void UpdateDOCategoryPreviewImage(DOCategory category)
        {
            DispatchUpdate(Consts.UpdateDOCategoryPreviewImage, category.Id);
        }

        public void UpdateDOPositionPreviewImage(DOMenuPosition position)
        {
            DispatchUpdate(Consts.UpdateDOPositionPreviewImage, position.Id);
        }

        public void UpdateMenuItemPreviewImage(MenuCard menuItem)
        {
            DispatchUpdate(Consts.UpdateItemPreviewImage, menuItem.Id);
        }

        public void UpdateMenuItemBigImage(MenuCard menuItem)
        {
            DispatchUpdate(Consts.UpdateItemImage, menuItem.Id);
        }

        public void UpdateChildSectionImage(ChildSection section)
        {
            DispatchUpdate(Consts.UpdateSubsectionPreviewImage, section.Id);
        }

        public void UpdateCartListOnDeliveryCartScreen()
        {
            DispatchUpdate(Consts.UpdateDeliveryCartScreen);
        }

        public void OnCouponImageLoaded(Card coupon)
        {
            DispatchUpdate(Consts.UpdateCouponScreen, coupon.Id);
        }

        public void UpdateBankCardsListScreen()
        {
            DispatchUpdate(Consts.UpdateBankCardsList);
        }

        public void UpdateGiftCertificateImage(GiftCertificateImage giftCertificate)
        {
            RunOnMainThread(() =>
            {
                foreach (var activity in BaseActivity.GetAliveActivities().OfType<GiftCertificateActivity>())
                {
                    GiftCertificateImagesFragment fragment;
                    // The activity holds the fragment through a weak reference. The update is
                    // skipped when the fragment is gone or its view has not been created.
                    if (activity.FragmentReference != null && activity.FragmentReference.TryGetTarget(out fragment) && fragment.View != null)
                    {
                        fragment.OnContentUpdated();
                    }
                }
            });
        }

        public void UpdateGeofenceZones()
        {
            LpApplication.UpdateGeofenceZonesAndInitGeofencing();
        }

        public void UpdateMulticodeCount(Present present)
        {
            RunOnMainThread(() =>
            {
                foreach (var activity in BaseActivity.GetAliveActivities())
                {
                    (activity as CardActivity)?.UpdateMulticodeCount();
                    (activity as MulticodeCartActivity)?.UpdateMulticodeCount();
                }
            });
        }

        #endregion

        #region Loading indicators and popups

        public void ShowLoadingIndicator(string text)
        {
            // ShowPaymentLoadingIndicator uses the same circle with a fixed please-wait text, and
            // both hide calls remove it.
            BaseActivity.ShowProgressCircle(text);
        }

        public void HideLoadingIndicator()
        {
            BaseActivity.RemoveProgressCircle();
        }

        public void ShowPaymentLoadingIndicator()
        {
            BaseActivity.ShowProgressCircle(I18N.PLEASE_WAIT);
        }

        public void HidePaymentLoadingIndicator()
        {
            BaseActivity.RemoveProgressCircle();
        }

        public void ShowPopup(string messageText)
        {
            // Backend popups are shown as long toasts, not as dialogs.
            ShowToast(messageText);
        }

        #endregion

        #region Loyalty cards and coupons

        public void ShowSumInputScreen(bool showDot, string text, LoyaltyCard card)
        {
            StartScreen(typeof(SumInputActivity), intent =>
            {
                intent.PutExtra(Consts.SumInputActivityDot, showDot);
                intent.PutExtra(Consts.SumInputActivityText, text);
                // Only the card's id goes into the intent, not the card itself.
                intent.PutExtra(Consts.SumInputActivityCardId, card.Id);
            });
        }

        public void ShowBonusCardValidationScreen(string textToShowOnValidationScreen, string sumString, string qrString, string sumText)
        {
            // The QR picture is drawn here, on the calling thread, before the screen is started; a
            // null qrString gives no picture.
            var qrCode = QrCodeBytes(qrString);
            StartScreen(typeof(SpecialCardValidationActivity), intent =>
            {
                intent.PutExtra(Consts.ValidationType, Consts.ValidationCardType.BONUS_CARD);
                intent.PutExtra(Consts.QrCode, qrCode);
                intent.PutExtra(Consts.QrCodeString, qrString);
                intent.PutExtra(Consts.ValidationScreenMainText, textToShowOnValidationScreen);
                intent.PutExtra(Consts.ValidationScreenSummText, sumText);
                // sumString is sent as the title text and sumText as the sum text.
                intent.PutExtra(Consts.ValidationScreenTitleText, sumString);
            });
        }

        public void ShowDiscountCardValidationScreen(string textToShowOnValidationScreen, string discountCardNumberString, string qrString)
        {
            var qrCode = QrCodeBytes(qrString);
            var card = LpBackend.Instance.DiscountCard;
            StartScreen(typeof(SpecialCardValidationActivity), intent =>
            {
                intent.PutExtra(Consts.ValidationType, Consts.ValidationCardType.DISCOUNT_CARD);
                intent.PutExtra(Consts.QrCode, qrCode);
                intent.PutExtra(Consts.QrCodeString, qrString);
                intent.PutExtra(Consts.ValidationScreenMainText, textToShowOnValidationScreen);
                intent.PutExtra(Consts.ValidationScreenSummText, discountCardNumberString);
                // The title is the discount card's preview text, or empty when the backend has no
                // discount card.
                intent.PutExtra(Consts.ValidationScreenTitleText, card == null ? "" : card.PreviewText);
            });
        }

        public void ShowDigitalLoyaltyCardCode(string code)
        {
            RunOnMainThread(() =>
            {
                // Only a validation screen that is in front switches to the code; otherwise the
                // call has no effect.
                var activity = Context as SpecialCardValidationActivity;
                if (activity != null)
                {
                    activity.ShowDigitalCodeContainer(code);
                }
            });
        }

        public void ShowLoyaltyCardQrCode()
        {
            RunOnMainThread(() =>
            {
                var activity = Context as SpecialCardValidationActivity;
                if (activity != null)
                {
                    activity.ShowQrCodeContainer();
                }
            });
        }

        public void ShowPayWithPointsCardScreen(PayWithPointsCard payWithPointsCard)
        {
            StartScreen(typeof(CardActivity), intent => intent.PutExtra(Consts.CardId, payWithPointsCard.Id));
        }

        public void ShowPayWithPointsCardValidationScreen(PayWithPointsCard payWithPointsCard, string textToShowOnValidationScreen, string qrCodeString)
        {
            // Pay-with-points validation always shows the QR code and never a digital code.
            ShowCardValidationScreen(payWithPointsCard.Id, QrCodeBytes(qrCodeString), true, null);
        }

        public void ShowPresentScreen(Present present)
        {
            StartScreen(typeof(CardActivity), intent => intent.PutExtra(Consts.CardId, present.Id));
        }

        public void ShowPresentValidationScreen(Present present, string textToShowOnValidationScreen, string qrCodeString, bool needToShowQRCode, string digitalValidationCode)
        {
            // Presents pass their QR flag and digital code through; the other validation calls fix
            // these to true and null.
            ShowCardValidationScreen(present.Id, QrCodeBytes(qrCodeString), needToShowQRCode, digitalValidationCode);
        }

        public void ShowQRCodeCardValidationScreen(string textToShowOnValidationScreen, string qrString, ShowQRCodeCard showQrCodeCard)
        {
            ShowCardValidationScreen(showQrCodeCard.Id, QrCodeBytes(qrString), true, null);
        }

        private static void ShowCardValidationScreen(int cardId, byte[] qrCode, bool needToShowQrCode, string digitalValidationCode)
        {
            StartScreen(typeof(CardValidationActivity), intent =>
            {
                intent.PutExtra(Consts.CardId, cardId);
                intent.PutExtra(Consts.QrCode, qrCode);
                intent.PutExtra(Consts.NeedToShowQrcode, needToShowQrCode);
                intent.PutExtra(Consts.DigitalValidationCode, digitalValidationCode);
            });
        }

        public void ShowOfferScreen(Offer offer)
        {
            StartScreen(typeof(CardActivity), intent => intent.PutExtra(Consts.CardId, offer.Id));
        }

        public void ShowPayBySmsCardScreen(PayBySmsCard payBySmsCard)
        {
            StartScreen(typeof(CardActivity), intent => intent.PutExtra(Consts.CardId, payBySmsCard.Id));
        }

        public void ShowMakeCallCardScreen(MakeCallCard makeCallCard)
        {
            // Call cards and open-url cards both open the multi-brand list, keyed by the card's
            // id.
            StartScreen(typeof(MultiBrandListActivity), intent => intent.PutExtra(Consts.CardId, makeCallCard.Id));
        }

        public void ShowOpenUrlCardScreen(OpenUrlCard openUrlCard)
        {
            StartScreen(typeof(MultiBrandListActivity), intent => intent.PutExtra(Consts.CardId, openUrlCard.Id));
        }

        /// <summary>
        /// A trigger card's page is watched by the in-app browser, which reports the trigger.
        /// </summary>
        public void ShowTriggerOpenUrlCardScreen(OpenUrlCard card)
        {
            // The address is the first button's action text, or null when the card has no buttons.
            // It serves as both the first page and the target.
            var url = card.Buttons == null || card.Buttons.Count == 0 ? null : card.Buttons[0].ActionText;
            ShowWebView(ActionType.ShowUrl, url, url, null, card.Id);
        }

        public void ShowPosOnMapCardScreen(PosOnMapCard posOnMap)
        {
            StartScreen(typeof(MapWithMarkersActivity), intent => intent.PutExtra(Consts.CardId, posOnMap.Id));
        }

        /// <summary>
        /// Directions to the outlet in the maps application.
        /// </summary>
        public void ShowPosOnMapNavigationScreen(Outlet outlet)
        {
            // Invariant culture keeps a dot as the decimal separator on any locale, so 55.75 and
            // 37.61 give "55.75,37.61" and never the unsplittable "55,75,37,61".
            OpenUrl("http://maps.google.com/maps?daddr="
                    + outlet.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + ","
                    + outlet.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public void ShowFormCardScreen(FormCard card)
        {
            StartScreen(typeof(FormActivity), intent =>
            {
                intent.PutExtra(ConstantsFrontend.ApplicationScreenTypeNameExtra, (int)ApplicationScreenType.FormCardScreen);
                intent.PutExtra(ConstantsFrontend.CardIdNameExtra, card.Id);
            });
        }

        public void ShowFormScreen(int id, long version)
        {
            StartScreen(typeof(NativeFormActivity), intent =>
            {
                intent.PutExtra(NativeFormActivity.FormIdExtra, id);
                // Both the id and the version go to the native form screen.
                intent.PutExtra(NativeFormActivity.FormVersionExtra, version);
            });
        }

        public void ShowMulticodeCartScreen()
        {
            StartScreen(typeof(MulticodeCartActivity));
        }

        public void ShowPresentRedeemSelectionMessage(int presentId)
        {
            // The fragment is created on the main thread when the posted action runs.
            ShowDialogFragment(() => PresentRedeemSelectionFragment.NewInstance(presentId));
        }

        #endregion

        #region Social networks

        public void ShowFollowGroupVkontakteScreen(FollowGroupVkontakteCard followGroupVkontakteCard)
        {
            // If the user is already signed in, the group page opens directly. Otherwise the
            // sign-in page opens first and the group link stays as the target.
            var firstPage = LpBackend.Instance.IsLoggedIn(SocialAccount.SocialNetworkType.Vkontakte)
                ? followGroupVkontakteCard.Link
                : VkontakteAuth.AuthorizeUri();
            ShowWebView(ActionType.VkLike, firstPage, followGroupVkontakteCard.Link, null, followGroupVkontakteCard.Id);
        }

        public void ShowFollowGroupFacebookScreen(FollowGroupFacebookCard followGroupFacebook)
        {
            var firstPage = LpBackend.Instance.IsLoggedIn(SocialAccount.SocialNetworkType.Facebook)
                ? followGroupFacebook.Link
                : FacebookAuth.AuthorizeUri();
            ShowWebView(ActionType.FbLike, firstPage, followGroupFacebook.Link, null, followGroupFacebook.Id);
        }

        public void ShowLikeFacebookScreen(FollowGroupFacebookCard followGroupFacebook)
        {
            StartScreen(typeof(LikeFacebookActivity), intent => intent.PutExtra(Consts.CardId, followGroupFacebook.Id));
        }

        public void ShowFollowInstagramScreen(FollowInstagramCard followInstagramCard)
        {
            // Here sign-in is judged by the stored access token: a null or empty token opens the
            // authorization page first.
            var firstPage = string.IsNullOrEmpty(LpBackend.Instance.InstagramAccessToken)
                ? InstagramUtils.AuthorizeUri()
                : followInstagramCard.Link;
            ShowWebView(ActionType.FollowInstagram, firstPage, followInstagramCard.Link, null, followInstagramCard.Id);
        }

        public void ShowFollowTripadvisorScreen(AddReviewTripadvisorCard addReviewTripadvisorCard)
        {
            ShowWebView(ActionType.TripAdvPost, addReviewTripadvisorCard.ProfileLink, addReviewTripadvisorCard.ProfileLink, null, addReviewTripadvisorCard.Id);
        }

        public bool IsNativeAppExist(SocialAccount.SocialNetworkType type)
        {
            return new SocialHelper(type).IsNativeApplicationExist();
        }

        /// <summary>
        /// Sign-in page of the network in the in-app browser; once signed in, the post for the
        /// invite card goes on from MyWebViewClient.
        /// </summary>
        public void SocialNetworkLogin(SocialAccount.SocialNetworkType type, InviteFriendCard card)
        {
            // Each supported network gets its own post action type, with the long wall text and
            // link. Any other network only gets a toast and a log line.
            switch (type)
            {
                case SocialAccount.SocialNetworkType.Vkontakte:
                    ShowWebView(ActionType.VkPost, VkontakteAuth.AuthorizeUri(), card.GetLink(true), card.GetWallText(true), card.Id);
                    break;
                case SocialAccount.SocialNetworkType.Facebook:
                    ShowWebView(ActionType.FbPost, FacebookAuth.AuthorizeUri(), card.GetLink(true), card.GetWallText(true), card.Id);
                    break;
                case SocialAccount.SocialNetworkType.Odnoklassniki:
                    ShowWebView(ActionType.OkPost, OdnoklassnikiAuth.AuthorizeUri(), card.GetLink(true), card.GetWallText(true), card.Id);
                    break;
                default:
                    ShowScreenNotAvailable("Sign-in for " + type);
                    break;
            }
        }

        public void ShowInviteFriendPostMessage(SocialAccount.SocialNetworkType type, InviteFriendCard card)
        {
            ShowDialogFragment(() => InviteFriendPostFragment.NewInstance(type, card.Id));
        }

        /// <summary>
        /// Twitter gets the short text, the other networks the long one.
        /// </summary>
        public void ShowNativePostMessage(SocialAccount.SocialNetworkType type, InviteFriendCard card)
        {
            // longText is false only for SocialNetworkType.Twitter.
            var longText = type != SocialAccount.SocialNetworkType.Twitter;
            var message = new SocialMessage(card.GetWallText(longText), card.GetLink(longText));
            RunOnMainThread(() => new SocialHelper(type).PostMessageWithNativeApp(message));
        }

        public void OpenSocialLink(string url, bool openInFullBrowser, string id = null)
        {
            OpenUrl(url, openInFullBrowser);
        }

        public void ShowInviteFriendFirstScreen(InviteFriendCard card)
        {
            StartScreen(typeof(InviteFriendDescriptionActivity), intent => intent.PutExtra(ApplicationConsts.CARD_ID, card.Id));
        }

        public void ShowInviteFriendSecondScreen(InviteFriendCard card, string qrCodeString)
        {
            StartScreen(typeof(InviteFriendPromoCodeActivity), intent => intent.PutExtra(Consts.CardId, card.Id));
        }

        #endregion

        #region Device actions

        public void MakeCall(string phone)
        {
            // ActionDial opens the dialer with the number filled in and leaves placing the call to
            // the user, so no call permission is needed.
            StartIntent(new Intent(Intent.ActionDial, Uri.Parse("tel:" + phone)));
        }

        /// <summary>
        /// The device browser, or the in-app browser screen.
        /// </summary>
        public void OpenUrl(string url, bool openInFullBrowser, bool isSecured = false)
        {
            if (openInFullBrowser)
            {
                // Calls the static one-argument OpenUrl, which sends a browse intent.
                OpenUrl(url);
            }
            else
            {
                // The in-app browser gets -1 as card id because no card is behind this page.
                ShowWebView(ActionType.ShowUrl, url, url, null, -1, isSecured);
            }
        }

        public void OpenRateAppOnMarket(string urlToMarket)
        {
            OpenUrl(urlToMarket);
        }

        public void OpenCheckConnectionSettings()
        {
            // Opens the system's wireless settings page.
            StartIntent(new Intent(Android.Provider.Settings.ActionWirelessSettings));
        }

        public void OpenSendSmsMessageScreen(string smsText, string phoneNumber)
        {
            var intent = new Intent(Intent.ActionSendto, Uri.Parse("smsto:" + phoneNumber));
            // The smsto address and sms_body extra open a messaging app with the number and text
            // filled in; nothing is sent without the user.
            intent.PutExtra("sms_body", smsText);
            StartIntent(intent);
        }

        /// <summary>
        /// ASUS phones stop apps started in the background unless the user allows it in their
        /// autostart manager; the user is asked once per run to check it.
        /// </summary>
        public void CheckDeviceAutoStartSettings()
        {
            if (_autoStartSettingsChecked)
            {
                return;
            }
            // Set before the check, so a device that does not match is not checked again either.
            _autoStartSettingsChecked = true;

            // The manufacturer is compared in lower case, and the message appears only if the
            // vendor's manager package is also installed. OpenAutostartManager is passed as the
            // message's action.
            if (Build.Manufacturer != null && Build.Manufacturer.ToLowerInvariant() == "asus"
                && CurrentContext.IsPackageInstalled("com.asus.mobilemanager"))
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.CheckAsusAutostartManagerSettings,
                    I18N.ANDROID_AUTOSTART_MANAGER_DETECTED_CHECK_SETTINGS, OpenAutostartManager);
            }
        }

        public void OpenAutostartManager()
        {
            var intent = new Intent();
            // Explicit component of the vendor's autostart screen. If that screen is missing,
            // StartIntent logs the ActivityNotFoundException.
            intent.SetComponent(new ComponentName("com.asus.mobilemanager", "com.asus.mobilemanager.autostart.AutoStartActivity"));
            StartIntent(intent);
        }

        /// <summary>
        /// Geofencing needs the location permission, which is asked for once; with it the zones
        /// are registered.
        /// </summary>
        public void CheckGeofencePermission()
        {
            if (!LpBackend.Instance.IsGeofencingEnabled())
            {
                return;
            }

            var context = CurrentContext;
            // With the permission already granted, the zones are set up at once and nothing is
            // asked.
            if (ContextCompat.CheckSelfPermission(context, Manifest.Permission.AccessFineLocation) == Permission.Granted)
            {
                LpApplication.UpdateGeofenceZonesAndInitGeofencing();
                return;
            }

            var preference = SharedPreference.GetInstance(context);
            if (preference.ShowedGeofenceRequest)
            {
                return;
            }
            // The flag is stored before asking, so the request appears at most once even if it is
            // declined. Later calls without the permission just return.
            preference.ShowedGeofenceRequest = true;
            // The fail action is empty, so a refusal does nothing here.
            DoWithPermissionCheck(LpApplication.UpdateGeofenceZonesAndInitGeofencing, () => { }, LpPermission.Location);
        }

        public void DoWithPermissionCheck(Action action, Action failAction, LpPermission permission)
        {
            RunOnMainThread(() =>
            {
                var activity = Context as BaseActivity;
                if (activity == null)
                {
                    // Without a BaseActivity in front there is nothing to ask from, so the fail
                    // action runs at once on the main thread.
                    failAction();
                    return;
                }
                // The checker is added to the activity first and only then run.
                var checker = new PermissionChecker(activity, ToAndroidPermission(permission), "", action, failAction);
                activity.AddPermissionChecker(checker);
                checker.DoTheSensetiveAction();
            });
        }

        #endregion

        #region Dialogs of the backend

        public void ShowRestoreAccountScreen(Question question, string text, bool notRememeberButtonShowsTechsupportScreen = false)
        {
            ShowDialogFragment(() => RestorePointsInputFragment.NewInstance(RestorePointsInputFragment.FragmentType.RestoreAccountEnterField,
                text, question, notRememeberButtonShowsTechsupportScreen));
        }

        public void ShowRestoreAccountTechsupportScreen(string text)
        {
            ShowDialogFragment(() => RestorePointsInputFragment.NewInstance(RestorePointsInputFragment.FragmentType.RestoreAccountTechsupport, text));
        }

        public void ShowPhoneConfirmationEnterPhoneScreen(string textWhyConfirm)
        {
            ShowDialogFragment(() => RestorePointsInputFragment.NewInstance(RestorePointsInputFragment.FragmentType.ConfirmPhoneEnterPhone, textWhyConfirm));
        }

        public void ShowPhoneConfirmationEnterCodeScreen()
        {
            ShowDialogFragment(() =>
            {
                // The code step takes the place of the phone step, which stays open only while the phone is refused.
                var codeStep = RestorePointsInputFragment.NewInstance(RestorePointsInputFragment.FragmentType.ConfirmPhoneEnterCode);
                ((Context as BaseActivity)?.SupportFragmentManager.FindFragmentByTag(codeStep.Class.SimpleName) as Android.Support.V4.App.DialogFragment)?.Dismiss();
                // The lookup uses the class's simple name as tag, which the phone step shares.
                // Nothing is dismissed when no BaseActivity is in front or no such fragment is
                // found.
                return codeStep;
            });
        }

        public IMessageWithTextField CreateMessageWithTextField(Message message)
        {
            // One MessageDialogFragment class serves the text-field, selection, check-box, points,
            // HTML and plain messages, built from the message id alone.
            return MessageDialogFragment.NewInstance(message.Id);
        }

        public IMessageSelectAnswer CreateMessageWithSelection(Message message)
        {
            return MessageDialogFragment.NewInstance(message.Id);
        }

        public IMessageWithCheckBox CreateMessageWithCheckBox(Message message)
        {
            return MessageDialogFragment.NewInstance(message.Id);
        }

        public IMessageWithStarsAndTextField CreateFeedbackMessage(Message message)
        {
            return FeedbackMainFragment.NewInstance(message.Id);
        }

        public IPlainMessage CreatePlainTextMessage(Message message)
        {
            // The CVV hint and the bank card removal have dialogs of their own.
            switch (message.LogicType)
            {
                case MessageLogicType.CVVHint:
                    // These two special dialogs are wrapped in MainThreadMessage; the default
                    // fragment is returned as is.
                    return new MainThreadMessage(CVVHintFragment.NewInstance(0, message.Id));
                case MessageLogicType.DeleteBankCard:
                    return new MainThreadMessage(ChoosePayingCardFragment.NewInstance(0, message.Id));
                default:
                    return MessageDialogFragment.NewInstance(message.Id);
            }
        }

        public IMessageWithPoints CreatePointsOnlyMessage(Message serverMessage)
        {
            return MessageDialogFragment.NewInstance(serverMessage.Id);
        }

        public IMessageWithPoints CreatePointsWithTextMessage(Message serverMessage)
        {
            return MessageDialogFragment.NewInstance(serverMessage.Id);
        }

        public ISmartSelectCityMessage CreateSmartSelectDistrictMessage(ApplicationMessage message)
        {
            return SmartSelectDistrictFragment.NewInstance(message.Id);
        }

        public IMessage CreateHtmlMessage(ApplicationMessage message)
        {
            return MessageDialogFragment.NewInstance(message.Id);
        }

        #endregion

        #region Hints

        public void ShowPointsHintOnPresentScreen(int cardId, Hint hint)
        {
            var bundle = new Bundle();
            bundle.PutInt(Consts.HintPresentId, cardId);
            // The present id travels in a bundle built on the calling thread; the fragment is
            // created later on the main thread.
            ShowDialogFragment(() => PresentScreenHintFragment.NewInstance(Consts.DialogIds.HINT_POINTS_PRESENT_SCREEN, bundle));
        }

        public void ShowFirstPresentHintOnMainScreen(Hint hint)
        {
            ShowDialogFragment(() => HintFragment.NewInstance(Consts.DialogIds.HINT_FIRST_PRESENT_MAINSCREEN, hint));
        }

        public void ShowBonusCardHintOnMainScreen(Hint hint)
        {
            ShowDialogFragment(() => HintFragment.NewInstance(Consts.DialogIds.HINT_BONUSCARD_MAINSCREEN, hint));
        }

        public void ShowGetPresentHintOnPresentScreen(int cardId, Hint hint)
        {
            // Unlike the main-screen hints, this one also takes the present's card id.
            ShowDialogFragment(() => HintFragment.NewInstance(Consts.DialogIds.HINT_GET_PRESENT_SCREEN, hint, cardId));
        }

        public void ShowValidateBonusCardHintOnSumInputScreen(Hint hint)
        {
            ShowDialogFragment(() => HintFragment.NewInstance(Consts.DialogIds.HINT_BONUSCARD_SUM_SCREEN, hint));
        }

        public void ShowExitPresentValidationHintOnMainScreen(Hint hint)
        {
            ShowDialogFragment(() => HintFragment.NewInstance(Consts.DialogIds.HINT_EXIT_PRESENT_VALIDATION_SCREEN, hint));
        }

        public void ShowDigitalQrCodeButtonHintOnLoyaltyCardScreen(Hint hint)
        {
            ShowDialogFragment(() => HintFragment.NewInstance(Consts.DialogIds.HINT_AUTO_LOYALTY_CARD_SCREEN, hint));
        }

        public void ShowDOHintOnMainScreen()
        {
            RunOnMainThread(() =>
            {
                var activity = Context as MainScreenActivity;
                if (activity != null)
                {
                    activity.ShowDoHintOnMainScreen();
                }
            });
        }

        public void RemoveAllHintsFromSumInputScreen()
        {
            // Searches every alive screen for HintFragment instances, not only the front screen.
            DismissFragments<HintFragment>();
        }

        public void RemoveAllHintsFromMainScreen()
        {
            // The two dismiss passes are posted one after another and run in that order.
            DismissFragments<DigitalOrderingHintFragment>();
            DismissFragments<HintFragment>();
        }

        public void RemoveAllHintsFromPresentScreen()
        {
            DismissFragments<PresentScreenHintFragment>();
            DismissFragments<HintFragment>();
        }

        public void RemoveAllHintsFromLoyaltyValidationScreen()
        {
            DismissFragments<HintFragment>();
        }

        #endregion

        #region Delivery (menu of the loyalty program)

        public void ShowDeliveryOrMenuScreen()
        {
            StartScreen(typeof(Activities.Delivery.DeliveryMainActivity));
        }

        public void ShowDeliveryCategoryScreen(MenuCategory category)
        {
            // The category screen is the delivery main screen opened with a category id extra.
            StartScreen(typeof(Activities.Delivery.DeliveryMainActivity), intent => intent.PutExtra(Consts.DeliveryCategoryId, category.Id));
        }

        public void ShowDeliveryItemScreen(MenuCard menuItem)
        {
            StartScreen(typeof(Activities.Delivery.DeliveryItemActivity), intent => intent.PutExtra(Consts.DeliveryMenuItemId, menuItem.Id));
        }

        public void ShowDeliveryCartScreen()
        {
            StartScreen(typeof(Activities.Delivery.DeliveryCartActivity));
        }

        public void ShowDeliveryOrderFormScreen(List<Question> questions, string text)
        {
            // The delivery form is the shared FormActivity opened with the delivery form screen
            // type.
            StartScreen(typeof(FormActivity), intent =>
                intent.PutExtra(ConstantsFrontend.ApplicationScreenTypeNameExtra, (int)ApplicationScreenType.DeliveryFormScreen));
        }

        public void ShowDeliveryCartPanel()
        {
            // Applies to every alive delivery screen, whichever one is in front.
            RunOnMainThread(() => BaseActivity.GetAliveActivities().OfType<Activities.Delivery.DeliveryBaseActivity>().ToList().ForEach(activity => activity.ShowCartPanel(true)));
        }

        public void HideDeliveryCartPanel()
        {
            RunOnMainThread(() => BaseActivity.GetAliveActivities().OfType<Activities.Delivery.DeliveryBaseActivity>().ToList().ForEach(activity => activity.ShowCartPanel(false)));
        }

        public void ShowDeliveryAddToCartControl()
        {
            // Passing false shows the plain add-to-cart control; ShowDeliveryAddRemoveControl
            // passes true.
            RunOnMainThread(() => BaseActivity.GetAliveActivities().OfType<Activities.Delivery.DeliveryItemActivity>().ToList().ForEach(activity => activity.ShowAddRemoveControl(false)));
        }

        public void ShowDeliveryAddRemoveControl()
        {
            RunOnMainThread(() => BaseActivity.GetAliveActivities().OfType<Activities.Delivery.DeliveryItemActivity>().ToList().ForEach(activity => activity.ShowAddRemoveControl(true)));
        }

        #endregion

        #region Gift certificates, billing, payments

        public void ShowGiftCertificateImagesScreen()
        {
            // One activity serves both views; the extra chooses images (false) or items (true).
            StartScreen(typeof(GiftCertificateActivity), intent => intent.PutExtra(GiftCertificateActivity.ShowItemsExtra, false));
        }

        public void ShowGiftCertificateItemScreen(GiftCertificateImage certificateImage)
        {
            StartScreen(typeof(GiftCertificateActivity), intent => intent.PutExtra(GiftCertificateActivity.ShowItemsExtra, true));
        }

        public void ShowGiftCertificateFormScreen(GiftCertificateItem giftCertificateItem, GiftCertificateImage certificateImage, string email)
        {
            // Shown through the fragment's own static method, without RunOnMainThread here.
            GiftCertificateFormFragment.Show(giftCertificateItem, certificateImage, email);
        }

        public void OnIncorrectEmailOnGiftCertificateFormScreen()
        {
            GiftCertificateFormFragment.ShowIncorrectEmail();
        }

        public void ShowBankCardsListScreen()
        {
            StartScreen(typeof(Activities.Payments.BankCardsListActivity));
        }

        public void ShowBankCardInputInfomationScreen()
        {
            StartScreen(typeof(Activities.Payments.BankCardInputActivity));
        }

        public void OpenPaymentProcessingWebPage(string html, bool needToRememberCard, string url = null)
        {
            StartScreen(typeof(PaymentProcessingWebActivity), intent =>
            {
                intent.PutExtra(Consts.PageContent, html);
                intent.PutExtra(Consts.PageUrl, url);
                intent.PutExtra(Consts.PageNeedToRememberCard, needToRememberCard);
            });
        }

        public void ShowPaymentStartScreen(decimal amount, bool isSumEditable, string description)
        {
            StartScreen(typeof(Activities.Payments.PaymentStartActivity), intent =>
            {
                // The amount is sent as invariant text, so 1234.5m becomes "1234.5" on any locale.
                intent.PutExtra(Consts.Amount, amount.ToString(System.Globalization.CultureInfo.InvariantCulture));
                intent.PutExtra(Consts.IsSumEditable, isSumEditable);
                intent.PutExtra(Consts.Description, description);
            });
        }

        /// <summary>
        /// The status dialog itself goes to the main screen after a success.
        /// </summary>
        public void ShowPaymentStatusScreen(string message, Action action, bool success)
        {
            ShowDialogFragment(() => PaymentDialogSucceededStatusFragment.NewInstance(message, success));
        }

        public void PerformAppleOrAndroidPay()
        {
            // Only the last checkout screen in the alive list is asked; with none alive, nothing
            // happens.
            RunOnMainThread(() => BaseActivity.GetAliveActivities().OfType<DigitalOrderingCheckoutActivity>().LastOrDefault()?.RequestAndroidPay());
        }

        public void ShowBillingsListScreen()
        {
            StartScreen(typeof(Activities.Payments.BillsListActivity));
        }

        public void ShowBillScreen(Bill bill)
        {
            StartScreen(typeof(Activities.Payments.BillActivity), intent => intent.PutExtra(Activities.Payments.BillActivity.BillId, bill.Id));
        }

        #endregion

        #region External registration

        public void ShowExternalRegistrationStartScreen()
        {
            StartScreen(typeof(ExternalRegistrationStartActivity));
        }

        public void ShowExternalRegistrationFormScreen(string phoneNumber)
        {
            StartScreen(typeof(ExternalRegistrationFormActivity), intent => intent.PutExtra(ExternalRegistrationStartActivity.PhoneExtra, phoneNumber));
        }

        public void ShowSmsAuthorizationScreen(string phone)
        {
            StartScreen(typeof(SmsAuthorizationActivity), intent => intent.PutExtra(ExternalRegistrationStartActivity.PhoneExtra, phone));
        }

        public void SetTextFieldError(string error, BackendLibrary.UserInterface.TextFieldErrorType type)
        {
            // The three bank card errors go straight to the bank card input screen's static
            // method. Every other type is offered to all alive registration and SMS screens.
            if (type == BackendLibrary.UserInterface.TextFieldErrorType.BankCardPanError || type == BackendLibrary.UserInterface.TextFieldErrorType.BankCardDateError
                || type == BackendLibrary.UserInterface.TextFieldErrorType.BankCardCvvError)
            {
                Activities.Payments.BankCardInputActivity.ShowFieldError(error, type);
                return;
            }
            RunOnMainThread(() =>
            {
                foreach (var activity in BaseActivity.GetAliveActivities())
                {
                    (activity as ExternalRegistrationStartActivity)?.ShowFieldError(error, type);
                    (activity as ExternalRegistrationFormActivity)?.ShowFieldError(error, type);
                    (activity as SmsAuthorizationActivity)?.ShowFieldError(error, type);
                }
            });
        }

        public void RestartSmsAuthorizationTimer()
        {
            RunOnMainThread(() =>
            {
                foreach (var activity in BaseActivity.GetAliveActivities().OfType<SmsAuthorizationActivity>())
                {
                    // Every alive SMS screen restarts its timer, not only the front one.
                    activity.RestartTimer();
                }
            });
        }

        #endregion

        #region Digital ordering

        public void ShowDOProcessesScreen()
        {
            StartScreen(typeof(DigitalOrderingProcessesActivity));
        }

        public void ShowDOMainScreen()
        {
            StartScreen(typeof(DigitalOrderingMainActivity));
        }

        public void ShowDOCategoryScreen(DOCategory category)
        {
            StartScreen(typeof(DigitalOrderingCategoryActivity), intent => intent.PutExtra(DigitalOrderingCategoryActivity.CategoryId, category.Id));
        }

        public void ShowDOMenuPositionScreen(DOMenuPosition position)
        {
            StartScreen(typeof(DigitalOrderingItemActivity), intent => intent.PutExtra(DigitalOrderingItemActivity.ItemId, position.Id));
        }

        public void ShowDOGiftPositionScreen(DOGiftPosition position)
        {
            // Gift positions open the same item screen as menu positions, by id.
            StartScreen(typeof(DigitalOrderingItemActivity), intent => intent.PutExtra(DigitalOrderingItemActivity.ItemId, position.Id));
        }

        public void ShowDOCartScreen()
        {
            StartScreen(typeof(DigitalOrderingCartActivity));
        }

        public void ShowDOCheckoutScreen()
        {
            StartScreen(typeof(DigitalOrderingCheckoutActivity));
        }

        /// <summary>
        /// An ordering screen that cannot take a dialog now shows the status when it is in front
        /// again.
        /// </summary>
        public void ShowDOStatusScreen(DOPaidOrder order, string message)
        {
            RunOnMainThread(() =>
            {
                var activity = Context as BaseActivity;
                var supported = activity as IDigitalOrderingStatusFragmentSupported;
                // The status is postponed only when the front screen supports it and cannot show a
                // dialog now. A front screen that is not a BaseActivity falls to the else branch,
                // and the fragment is shown at once.
                if (supported != null && !activity.CanShowDialog)
                {
                    supported.PostponeOrderStatusFragment(OrderStatusFragment.InitBundle(order.OrderId, message));
                }
                else
                {
                    OrderStatusFragment.NewInstance(order.OrderId, message).ShowFragment();
                }
            });
        }

        public void ShowDOOrderScreen(DOPaidOrder dOOrder)
        {
            // The order screen receives only the order id.
            StartScreen(typeof(Modules.DigitalOrdering.DigitalOrderingOrderInfoActivity),
                intent => intent.PutExtra(Modules.DigitalOrdering.DigitalOrderingOrderInfoActivity.OrderId, dOOrder.OrderId));
        }

        #endregion
    }
}
