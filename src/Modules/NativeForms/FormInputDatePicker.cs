/*
 * Turns a text form input into a tap-to-pick date field. Typing is blocked, and a tap opens a date
 * picker fragment whose starting date comes first from the text already in the box, then from the
 * field's stored answer, and otherwise from today. The chosen date is written back as
 * day.month.year text, which the same parser reads on the next tap.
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
    public class FormInputDatePicker : FormTextInput
    {
        protected FormInputDatePicker(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FormInputDatePicker(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        public FormInputDatePicker(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public FormInputDatePicker(Context context) : base(context)
        {
        }


        public FormInputDatePicker(Context context, Field field) : base(context, field)
        {
        }

        protected override void Init(Context context)
        {
            base.Init(context);

            // Blocking the input type keeps the keyboard from editing the text, and with touch
            // focus off the first tap raises Click instead of only taking focus.
            _editText.InputType = InputTypes.Null;
            _editText.FocusableInTouchMode = false;
            _editText.Click += (sender, args) =>
            {
                DatePickerFragment pickerFragment;

                var calendar = Calendar.Instance;

                var date = ParseDate(_editText.Text);

                if (date != null)
                {
                    calendar.Time = date;

                    var year = calendar.Get(CalendarField.Year);
                    // Calendar months are zero-based, so this is 0 to 11, the same range the other
                    // two branches produce by subtracting 1.
                    var month = calendar.Get(CalendarField.Month);
                    var day = calendar.Get(CalendarField.DayOfMonth);

                    pickerFragment = DatePickerFragment.NewInstance(year, month, day);
                }
                else if (_field.FormAnswer == null)
                {
                    pickerFragment = DatePickerFragment.NewInstance(BackendLibrary.Backend.EngineFolder.LpDateTime.Now.Year, BackendLibrary.Backend.EngineFolder.LpDateTime.Now.Month - 1, BackendLibrary.Backend.EngineFolder.LpDateTime.Now.Day);
                }
                else
                {
                    // The stored answer is read as day, month and year split on dots, with at most
                    // three parts.
                    var words = _field.FormAnswer.ToString().Split(new[] { '.' }, 3);

                    var day = int.Parse(words[0]);
                    var month = int.Parse(words[1]);
                    var year = int.Parse(words[2]);

                    pickerFragment = DatePickerFragment.NewInstance(year, month - 1, day);
                }

                pickerFragment.ValueSet += (sender1, args1) =>
                {
                    // Writes no zero padding and turns the zero-based month back into 1 to 12; day
                    // 5 with month index 2 gives text starting "5.3.".
                    _editText.Text = args1.SelectedDay + "." + (args1.SelectedMonth + 1) + "." + args1.SelectedYear;
                };

                pickerFragment.ShowFragment();
            };
        }

        private Date ParseDate(string text)
        {
            var format = new SimpleDateFormat("dd.MM.yyyy");

            try
            {
                return format.Parse(text);
            }
            catch (Java.Text.ParseException e)
            {
                // Returning null makes the click handler fall back to the stored answer or to
                // today.
                return null;
            }
        }
    }
}
