/*
 * Turns a text form input into a tap-to-pick time field. Typing is blocked, and a tap opens a time
 * picker fragment that starts from the time already in the box or, failing that, from the current
 * clock with the hour advanced by one. The chosen time is written back as zero-padded HH:mm text,
 * which the same parser reads on the next tap.
 */
using System;
using Android.Content;
using Android.Text;
using Android.Util;
using Java.Text;
using Java.Util;
using BackendLibrary.Backend.ModelFolder.Forms;
using Frontend.Fragments;

namespace Modules.NativeForms
{
    public class FormInputTimePicker : FormTextInput
    {
        protected FormInputTimePicker(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FormInputTimePicker(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        public FormInputTimePicker(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public FormInputTimePicker(Context context, Field field)
            : base(context, field)
        {
        }

        protected override void Init(Context context)
        {
            base.Init(context);

            _editText.InputType = InputTypes.Null;
            // With touch focus off, a single tap raises Click rather than only focusing the box.
            _editText.FocusableInTouchMode = false;
            _editText.Click += (sender, args) =>
            {
                TimePickerFragment pickerFragment;

                var calendar = Calendar.Instance;

                var date = ParseTime(_editText.Text);

                if (date != null)
                {
                    calendar.Time = date;

                    // HourOfDay is the 0 to 23 hour, matching the HH field of the parse pattern.
                    var hour = calendar.Get(CalendarField.HourOfDay);
                    var minute = calendar.Get(CalendarField.Minute);

                    pickerFragment = TimePickerFragment.NewInstance(hour, minute, false);
                }
                else
                {
                    pickerFragment = TimePickerFragment.NewInstance(BackendLibrary.Backend.EngineFolder.LpDateTime.Now.Hour + 1, BackendLibrary.Backend.EngineFolder.LpDateTime.Now.Minute, false);
                }

                pickerFragment.ValueSet += (sender1, args1) =>
                {
                    // Pads each part to two digits, so hour 7 and minute 5 give "07:05", a form
                    // ParseTime accepts.
                    _editText.Text = (args1.SelectedHour < 10 ? "0" + args1.SelectedHour : "" + args1.SelectedHour) + ":" + (args1.SelectedMinute < 10 ? "0" + args1.SelectedMinute : "" + args1.SelectedMinute);
                };

                pickerFragment.ShowFragment();
            };
        }

        private Date ParseTime(string text)
        {
            var format = new SimpleDateFormat("HH:mm");

            try
            {
                return format.Parse(text);
            }
            catch (Java.Text.ParseException e)
            {
                // Returning null makes the click handler fall back to the current-time default.
                return null;
            }
        }
    }
}
