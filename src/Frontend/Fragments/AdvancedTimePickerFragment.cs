/*
 * Shows a time picker in an alert dialog and reports the chosen time through the ValueSet event as
 * a TimeSpan. NewInstance writes the initial, minimum and maximum hour and minute and the 12-hour
 * flag into the fragment arguments, and OnCreateDialog reads them back from there, so they survive
 * the fragment being recreated. The picker is filled and the button handlers are attached only
 * once the dialog is shown. OK clamps the picked time into the min–max range, raises ValueSet and
 * dismisses.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System.IO;
using Java.Security;
using Utils;
using BackendLibrary.Utils.i18n;
using BackendLibrary;
using Android.Support.V7.App;

namespace Frontend.Fragments
{
    public class AdvancedTimePickerFragment : SafeDialogFragment
    {
        /// <summary>
        /// Bundle keys shared by NewInstance and OnCreateDialog; each value must be written and
        /// read under the same key.
        /// </summary>
        public const string InitialHour = "InitialHour";
        public const string InitialMinute = "InitialMinute";

        public const string MinHour = "MinHour";
        public const string MinMinute = "MinMinute";

        public const string MaxHour = "MaxHour";
        public const string MaxMinute = "TimeMaxMinuteDialogMinute";

        public const string IsAmPm = "IsAmPm";

        /// <summary>
        /// Hours run 0–23 and minutes 0–59. The defaults make the allowed range the whole day, so
        /// nothing is clamped unless a caller narrows it.
        /// </summary>
        public static AdvancedTimePickerFragment NewInstance(
            int initialHour, int initialMinutes, bool isAmPm,
            int minHour = 0, int minMinutes = 0, int maxHour = 23, int maxMinutes = 59
        )
        {
            var result = new AdvancedTimePickerFragment();
            var args = new Bundle();

            args.PutInt(InitialHour, initialHour);
            args.PutInt(InitialMinute, initialMinutes);

            args.PutInt(MinHour, minHour);
            args.PutInt(MinMinute, minMinutes);

            args.PutInt(MaxHour, maxHour);
            args.PutInt(MaxMinute, maxMinutes);

            args.PutBoolean(IsAmPm, isAmPm);

            result.Arguments = args;

            return result;
        }

        public event EventHandler<ValueSetEventArgs> ValueSet;

        public class ValueSetEventArgs
        {
            public TimeSpan TimeSpanSet { get; set; }
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var initialHour = Arguments.GetInt(InitialHour);
            var initialMinutes = Arguments.GetInt(InitialMinute);

            // Min and max are not applied to the picker; the value returned is kept within them.
            var minHour = Arguments.GetInt(MinHour);
            var minMinutes = Arguments.GetInt(MinMinute);

            var maxHour = Arguments.GetInt(MaxHour);
            var maxMinutes = Arguments.GetInt(MaxMinute);

            var isAmPm = Arguments.GetBoolean(IsAmPm);

            var builder = new Android.Support.V7.App.AlertDialog.Builder(Activity, Resource.Style.AppTheme_NoActionBar);
            // Inflating against a throwaway FrameLayout with attachToRoot false gives the root
            // view layout parameters without adding it to a parent, since the builder sets the
            // view itself.
            var view = LayoutInflater
                .From(builder.Context)
                .Inflate(
                    Resource.Layout.AdvancedTimePickerView,
                    new FrameLayout(builder.Context),
                false);

            TimePicker timePicker = view.FindViewById<TimePicker>(Resource.Id.timePicker);

            // isAmPm true turns the 24-hour view off, so the picker shows AM/PM.
            timePicker.SetIs24HourView(isAmPm ? Java.Lang.Boolean.False : Java.Lang.Boolean.True);

            // Null listeners still create both buttons; their real handlers are attached in
            // ShowEvent.
            builder
            .SetView(view)
            .SetPositiveButton(I18N.OK, (EventHandler<DialogClickEventArgs>)null)
            .SetNegativeButton(I18N.CANCEL, (EventHandler<DialogClickEventArgs>)null);

            var dialog = builder.Create();

            // An alert dialog's buttons can be fetched only once it is shown, so setup happens
            // here. Adding a Click handler sets the button's click listener in place of the
            // dialog's default one, which is why both handlers call Dismiss themselves.
            dialog.ShowEvent += (sender, args) =>
            {
                var okButton = dialog.GetButton((int)DialogButtonType.Positive);
                var cancelButton = dialog.GetButton((int)DialogButtonType.Negative);

                // Before API 23 (M) the picker exposes CurrentHour and CurrentMinute as Java
                // Integer; from M on, Hour and Minute take plain ints.
                if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.M)
                {
                    timePicker.CurrentHour = new Java.Lang.Integer(initialHour);
                }
                else
                {
                    timePicker.Hour = initialHour;
                }

                if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.M)
                {
                    timePicker.CurrentMinute = new Java.Lang.Integer(initialMinutes);
                }
                else
                {
                    timePicker.Minute = initialMinutes;
                }

                okButton.Click += (o, eventArgs) =>
                {
                    // The picker reports hours 0–23 in either display mode, so the TimeSpan is
                    // built the same way for both.
                    TimeSpan value;

                    if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.M)
                    {
                        value = new TimeSpan (((Java.Lang.Number)timePicker.CurrentHour).IntValue(), ((Java.Lang.Number)timePicker.CurrentMinute).IntValue(), 0);
                    }
                    else
                    {
                        value = new TimeSpan (timePicker.Hour, timePicker.Minute, 0);
                    }

                    // Example: with min 8:00 and max 20:30, a pick of 21:15 becomes 20:30, 7:05
                    // becomes 8:00, and 12:00 is left as is. The lower bound is checked first.
                    var minValue = new TimeSpan(minHour, minMinutes, 0);
                    var maxValue = new TimeSpan(maxHour, maxMinutes, 0);
                    if (value < minValue)
                    {
                        value = minValue;
                    }
                    else if (value > maxValue)
                    {
                        value = maxValue;
                    }

                    // Nothing is raised if nothing subscribes to ValueSet.
                    ValueSet?.Invoke(
                        this, 
                        new ValueSetEventArgs()
                        {  
                            TimeSpanSet = value
                        });

                    Dismiss();
                };

                cancelButton.Click += (o, eventArgs) =>
                {
                    Dismiss();
                };
            };

            return dialog;
        }
    }
}
