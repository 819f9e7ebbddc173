/*
 * Shows an Android date picker dialog that starts on a date stored in the fragment's arguments and
 * reports the picked date through the ValueSet event. NewInstance writes year, month and day into
 * a Bundle, and OnCreateDialog reads them back to build a DatePickerDialog with this fragment as
 * its listener. If building the dialog throws, a dialog opening on 1980, month 0, day 1 is
 * returned instead. OnDateSet forwards the three values unchanged, so the month stays zero-based
 * as the dialog delivers it.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using Frontend.Fragments;
using Java.Lang;
using System.Globalization;
using Android.Runtime;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Frontend.Fragments
{
	public class DatePickerFragment : Utils.SafeDialogFragment, DatePickerDialog.IOnDateSetListener
	{
		public class ValueSetEventArgs
		{
			public int SelectedYear {
				get;
				set;
			}

			public int SelectedMonth {
				get;
				set;
			}

			public int SelectedDay {
				get;
				set;
			}
		}

		/// <summary>
		/// The month is zero-based, as Android's DatePickerDialog expects, so the defaults 1980, 0,
		/// 1 open on 1 January 1980. Values go into Arguments so they are still there when the
		/// fragment is recreated.
		/// </summary>
		public static DatePickerFragment NewInstance(int initialYear = 1980, int initialMonth = 0, int initialDay = 1)
		{
			DatePickerFragment datePickerFragment = new DatePickerFragment();
			Bundle args = new Bundle();
			args.PutInt("DATE_DIALOG_YEAR", initialYear);
			args.PutInt("DATE_DIALOG_MONTH", initialMonth);
			args.PutInt("DATE_DIALOG_DAY", initialDay);
			datePickerFragment.Arguments = args;
			return datePickerFragment;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override Dialog OnCreateDialog(Bundle p0)
		{
			// Samsung devices on API 21 or 22 get the platform Holo Light dialog theme; every
			// other device gets the app's DatePickerDialogTheme.
			int theme = IsBuggySamsungDevice() ? Android.Resource.Style.ThemeHoloLightDialog : Resource.Style.DatePickerDialogTheme;
			try {
				var dialog = new DatePickerDialog(this.Activity, theme,
					this,
					this.Arguments.GetInt("DATE_DIALOG_YEAR"),
					this.Arguments.GetInt("DATE_DIALOG_MONTH"),
					this.Arguments.GetInt("DATE_DIALOG_DAY")
				);
				
				// Below API 21 the dialog window background is replaced with a transparent
				// drawable.
				if ((int)Android.OS.Build.VERSION.SdkInt < 21) {
					dialog.Window.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(
						Color.Transparent));
				}
				return dialog;
			} catch (System.Exception) {
				var dialog = new DatePickerDialog(this.Activity, theme,
					this,
					1980, 0, 1);
				
				if ((int)Android.OS.Build.VERSION.SdkInt < 21) {
					dialog.Window.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(
						Color.Transparent));
				}
				return dialog;
			}
		}

		/// <summary>
		/// True only when the manufacturer, lowercased with the invariant culture, equals "samsung"
		/// and the SDK level is 21 or 22.
		/// </summary>
		bool IsBuggySamsungDevice()
		{
			return Build.Manufacturer.ToLower(CultureInfo.InvariantCulture) == "samsung"
				&&
				(int)Build.VERSION.SdkInt >= 21 &&
				(int)Build.VERSION.SdkInt <= 22;
		}

		public event EventHandler<ValueSetEventArgs> ValueSet;

		public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
		{

		}

		public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
		{
			// ValueSet should have a subscriber before a date is picked. With none, the picked
			// date is not reported.
			ValueSet?.Invoke(this, new ValueSetEventArgs {
				SelectedDay = dayOfMonth,
				SelectedMonth = monthOfYear,
				SelectedYear = year
			});
		}
	}
}
