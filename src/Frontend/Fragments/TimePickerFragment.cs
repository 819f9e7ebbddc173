/*
 * Shows the platform time picker dialog and reports the chosen time to subscribers of ValueSet.
 * NewInstance stores the starting hour, minute and clock style in the fragment's Arguments bundle.
 * OnCreateDialog reads them back to build the dialog, with this fragment as its listener. The
 * dialog then calls OnTimeSet, which raises ValueSet.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Frontend.Helpers;

namespace Frontend.Fragments
{
    /// <summary>
    /// Time picker dialog; the picked time comes back through ValueSet.
    /// </summary>
    public class TimePickerFragment : global::Utils.SafeDialogFragment, TimePickerDialog.IOnTimeSetListener
    {
        /// <summary>
        /// Key of the clock-style flag in the Arguments bundle; the hour and minute use shared keys
        /// from Consts.
        /// </summary>
        private const string IsAmPmKey = "TIME_DIALOG_IS_AM_PM";

        public class ValueSetEventArgs : EventArgs
        {
            public int SelectedHour { get; set; }

            public int SelectedMinute { get; set; }
        }

        public event EventHandler<ValueSetEventArgs> ValueSet;

        /// <summary>
        /// isAmPm false gives the 24-hour picker.
        /// </summary>
        public static TimePickerFragment NewInstance(int initialHour, int initialMinute, bool isAmPm)
        {
            var fragment = new TimePickerFragment();
            var args = new Bundle();
            // The values go into Arguments, not fields, because the platform recreates a fragment
            // through its empty constructor and restores only this bundle.
            args.PutInt(Consts.TimeDialogHour, initialHour);
            args.PutInt(Consts.TimeDialogMinute, initialMinute);
            args.PutBoolean(IsAmPmKey, isAmPm);
            fragment.Arguments = args;
            return fragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // The dialog's last parameter asks for the 24-hour view, so the stored flag is
            // negated: isAmPm true gives false here and a 12-hour picker.
            return new TimePickerDialog(Activity, this,
                Arguments.GetInt(Consts.TimeDialogHour),
                Arguments.GetInt(Consts.TimeDialogMinute),
                !Arguments.GetBoolean(IsAmPmKey));
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            // hourOfDay arrives as 0–23 whichever style is shown, so 3 PM comes in as 15; with no
            // subscriber nothing happens.
            ValueSet?.Invoke(this, new ValueSetEventArgs
            {
                SelectedHour = hourOfDay,
                SelectedMinute = minute
            });
        }
    }
}
