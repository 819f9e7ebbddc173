/*
 * Builds the settings screen from backend state: the user's public id plus a set of optional rows,
 * each shown or hidden by a backend feature flag or property. A visible action row gets a
 * localized title, an icon glyph from icon_fonts.ttf and a click handler that forwards to the
 * matching backend OnClicked method. A hidden row also hides its separator. The push row mirrors
 * the backend subscription state in a checkbox. The geofence row asks for the runtime location
 * permission through the frontend's permission helper and records in SharedPreference that the
 * request was shown.
 */
using Android;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Runtime;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using BackendLibrary;
using BackendLibrary.Utils.i18n;
using Frontend.Helpers;
using Android.Widget;

namespace Frontend.Activities
{
    /// <summary>
    /// SingleTop with MainScreenActivity as parent, so Up returns to the main screen; the MetaData
    /// entry names the same parent for the support library.
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme", ParentActivity = typeof(MainScreenActivity),LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "frontend.activities.MainScreenActivity")]
    public class SettingsActivity : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.settings_screen);
            SupportActionBar.Title = I18N.NAVIGATION_SETTINGS;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            FindViewById<TextView>(Resource.Id.account_text_title).Text = I18N.INFO_SCREEN_YOUR_ID;
            FindViewById<TextView>(Resource.Id.user_id_value).Text = LpBackend.Instance.PublicId.ToString();

            //SettingsActivity buttons
            var restoreButton = FindViewById<LinearLayout>(Resource.Id.restore_user_label);
            var buttonImage = FindViewById<TextView>(Resource.Id.restore_user_image);
            var buttonTitle = FindViewById<TextView>(Resource.Id.restore_user_label_button_title);

            // Every optional row follows the same pattern: Visible together with its separator
            // when its condition holds, otherwise both Gone, so no separator is left without its
            // row.
            if (LpBackend.Instance.IsFeatureActive("restore-points-screen"))
            {
                restoreButton.Visibility = Android.Views.ViewStates.Visible;
                FindViewById<View>(Resource.Id.restore_user_separator).Visibility = Android.Views.ViewStates.Visible;
                buttonTitle.Text = I18N.MOVE_POINTS_FROM_OLD_PHONE_BUTTON;
                // The click handler is attached only in the visible branch, so a hidden row never
                // gets one.
                restoreButton.Click += (sender, args) => { LpBackend.Instance.OnClickedRecoverAccountOnInfoScreen(); };
                Typeface face = FontsLoader.LoadTypeface(this, "icon_fonts.ttf");
                buttonImage.SetTypeface(face, TypefaceStyle.Normal);
                buttonImage.Text = "b";
            }
            else
            {
                restoreButton.Visibility = Android.Views.ViewStates.Gone;
                FindViewById<View>(Resource.Id.restore_user_separator).Visibility = Android.Views.ViewStates.Gone;
            }

            var anotherCityButton = FindViewById<LinearLayout>(Resource.Id.select_another_city_label);
            var anotherCityButtonImage = FindViewById<TextView>(Resource.Id.select_another_city_image);
            var anotherCityButtonTitle = FindViewById<TextView>(Resource.Id.select_another_city_label_button_title);

            // This row and the language row below depend on backend properties rather than named
            // feature flags.
            if (LpBackend.Instance.NeedToShowChangeCityButton)
            {
                anotherCityButton.Visibility = Android.Views.ViewStates.Visible;
                FindViewById<View>(Resource.Id.select_another_city_separator).Visibility = Android.Views.ViewStates.Visible;
                anotherCityButtonTitle.Text = I18N.CHANGE_CITY;
                anotherCityButton.Click += (sender, args) => { LpBackend.Instance.OnClickedChangeCityOnInfoScreen(); };
                Typeface face = FontsLoader.LoadTypeface(this, "icon_fonts.ttf");
                anotherCityButtonImage.SetTypeface(face, TypefaceStyle.Normal);
                anotherCityButtonImage.Text = "c";
            }
            else
            {
                anotherCityButton.Visibility = Android.Views.ViewStates.Gone;
                FindViewById<View>(Resource.Id.select_another_city_separator).Visibility = Android.Views.ViewStates.Gone;
            }


            var changeLanguageButton = FindViewById<LinearLayout>(Resource.Id.change_language_label);
            var changeLanguageButtonImage = FindViewById<TextView>(Resource.Id.change_language_image);
            var changeLanguageButtonTitle = FindViewById<TextView>(Resource.Id.change_language_label_button_title);
            if (LpBackend.Instance.NeedToShowChangeLanguageButton)
            {
                changeLanguageButton.Visibility = Android.Views.ViewStates.Visible;
                FindViewById<View>(Resource.Id.change_language_separator).Visibility = Android.Views.ViewStates.Visible;
                changeLanguageButtonTitle.Text = I18N.CHANGE_LANGUAGE;
                changeLanguageButton.Click += (sender, args) => { LpBackend.Instance.OnClickedChangeLanguageOnInfoScreen(); };
                Typeface face = FontsLoader.LoadTypeface(this, "icon_fonts.ttf");
                changeLanguageButtonImage.SetTypeface(face, TypefaceStyle.Normal);
                changeLanguageButtonImage.Text = "d";   
            }
            else
            {
                changeLanguageButton.Visibility = Android.Views.ViewStates.Gone;
                FindViewById<View>(Resource.Id.change_language_separator).Visibility = Android.Views.ViewStates.Gone;
            }

            var editPersonalInfoButton = FindViewById<LinearLayout>(Resource.Id.profile_edit_personal_info_label);
            var editPersonalInfoButtonImage = FindViewById<TextView>(Resource.Id.profile_edit_personal_info_image);
            var editPersonalInfoButtonTitle = FindViewById<TextView>(Resource.Id.profile_edit_personal_info_label_button_title);

            if (LpBackend.Instance.IsFeatureActive("show-pis-on-info-screen"))
            {
                editPersonalInfoButton.Visibility = Android.Views.ViewStates.Visible;
                FindViewById<View>(Resource.Id.profile_edit_personal_info_separator).Visibility = Android.Views.ViewStates.Visible;
                editPersonalInfoButtonTitle.Text = I18N.EDIT_PROFILE;
                editPersonalInfoButton.Click += (sender, args) => { LpBackend.Instance.OnClickedChangePersonalInfoOnInfoScreen(); };
                Typeface face = FontsLoader.LoadTypeface(this, "icon_fonts.ttf");
                editPersonalInfoButtonImage.SetTypeface(face, TypefaceStyle.Normal);
                editPersonalInfoButtonImage.Text = "e";
            }
            else
            {
                editPersonalInfoButton.Visibility = Android.Views.ViewStates.Gone;
                FindViewById<View>(Resource.Id.profile_edit_personal_info_separator).Visibility = Android.Views.ViewStates.Gone;
            }

            var subscribePushifno = FindViewById<LinearLayout>(Resource.Id.subscribe_push_notifications_switcher);
            var subscribePushTitle = FindViewById<TextView>(Resource.Id.title_subscribe_push);
            var subscribePushDescription = FindViewById<TextView>(Resource.Id.description_subscribe_push);
            var subscribePushCheckbox = FindViewById<CheckBox>(Resource.Id.subscribe_push_checkbox);

            if (LpBackend.Instance.IsFeatureActive("unsubscribe-for-push-button"))
            {
                subscribePushifno.Visibility = Android.Views.ViewStates.Visible;
                subscribePushTitle.Text = I18N.WISH_TO_SUBSCRIBE_TO_PUSH;
                subscribePushDescription.Text = I18N.WISH_TO_SUBSCRIBE_TO_PUSH_DESCRIPTION;
                // The initial state is set before CheckedChange is attached, so loading it does
                // not send a subscription change back to the backend.
                subscribePushCheckbox.Checked = LpBackend.Instance.IsSubscribedToPush;
                subscribePushCheckbox.CheckedChange += (sender, args) =>
                    {
                        // Passes the checkbox's new state, so both subscribing and unsubscribing
                        // go through this one backend call.
                        LpBackend.Instance.OnClickedChangePushSubscriptionStatusButtonOnInfoScreen(subscribePushCheckbox.Checked);
                    };
            }
            else
            {
                subscribePushifno.Visibility = Android.Views.ViewStates.Gone;
            }

            var subscribeGeofenceLayout = FindViewById<LinearLayout>(Resource.Id.subscribe_to_geofence_layout);


            var subscribeGeofenceTextView = FindViewById<TextView>(Resource.Id.subscribe_to_geofence_text_view);
            var subscribeGeofenceCheckbox = FindViewById<CheckBox>(Resource.Id.subscribe_to_geofence_checkbox);
            
            var showedAccessFineLocationRequestPopUp = SharedPreference.GetInstance(this).ShowedGeofenceRequest;
            // The geofence checkbox reflects whether fine location is already granted, not a
            // stored preference.
            var geofenceIsEnabled = ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessFineLocation) == Permission.Granted;

            var needToShowGeofenceSwithButton = LpBackend.Instance.IsGeofencingEnabled();
            // This is true on Android 6.0 (API 23) and later, where location
            // needs a runtime permission; only then is the row shown.
            var needsRuntimeLocationPermission = Build.VERSION.SdkInt >= BuildVersionCodes.M;
            // Read once at creation; the denial callback reads it again after the request, because
            // the answer can change once the user has responded.
            var shouldShowRequestPermissionRationale = Android.Support.V4.App.ActivityCompat.ShouldShowRequestPermissionRationale(this, Manifest.Permission.AccessFineLocation);

            if (needToShowGeofenceSwithButton && needsRuntimeLocationPermission)
            {
                subscribeGeofenceLayout.Visibility = Android.Views.ViewStates.Visible;
                subscribeGeofenceTextView.Text = I18N.GEOFENCING_SETTING;
                subscribeGeofenceCheckbox.Checked = geofenceIsEnabled;
                // The box is interactive only while permission is missing and a request still
                // makes sense. Example: not granted, rationale false and
                // ShowedGeofenceRequestInSettings false gives Enabled true. Once that flag is set
                // and the rationale is still false, it gives false and the box stays locked.
                subscribeGeofenceCheckbox.Enabled = !geofenceIsEnabled && (shouldShowRequestPermissionRationale || 
                    !SharedPreference.GetInstance(this).ShowedGeofenceRequestInSettings);              
                subscribeGeofenceCheckbox.CheckedChange += (sender, args) =>
                {
                    // Unchecking does nothing, so the box cannot revoke a granted permission. This
                    // early return also absorbs the CheckedChange that fires when the denial path
                    // sets Checked to false.
                    if (!args.IsChecked)
                        return;

                    // For the Location permission, the first callback runs on grant and the second
                    // on denial. View changes in both go through RunOnUiThread so they happen on
                    // the UI thread.
                    LpBackend.Instance.Frontend.DoWithPermissionCheck(() =>
                    {
                        RunOnUiThread(() =>
                            {
                                // Sets up geofencing now that location is allowed, then locks the
                                // box, which stays checked.
                                LpApplication.UpdateGeofenceZonesAndInitGeofencing();
                                subscribeGeofenceCheckbox.Enabled = false;
                                // Both flags are set on grant and on denial alike, so the request
                                // counts as shown either way.
                                SharedPreference.GetInstance(this).ShowedGeofenceRequest = true;
                                SharedPreference.GetInstance(this).ShowedGeofenceRequestInSettings = true;
                            });

                    },
                    () =>
                    {
                        RunOnUiThread(() =>
                            {
                                
                                // If the system no longer offers a rationale after the denial,
                                // asking again would not help, so the box is locked; otherwise it
                                // stays enabled for another try.
                                if (!Android.Support.V4.App.ActivityCompat.ShouldShowRequestPermissionRationale(this, Manifest.Permission.AccessFineLocation))
                                {
                                    subscribeGeofenceCheckbox.Enabled = false;
                                }
                                // Removes the tick the user just made, since permission was not
                                // granted.
                                subscribeGeofenceCheckbox.Checked = false;

                                SharedPreference.GetInstance(this).ShowedGeofenceRequest = true;
                                SharedPreference.GetInstance(this).ShowedGeofenceRequestInSettings = true;
                            });
                    }, TorriDor.Utils.LpPermission.Location);
                };
            }
            else
            {
                subscribeGeofenceLayout.Visibility = Android.Views.ViewStates.Gone;
            }
        }
    }
}
