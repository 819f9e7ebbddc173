/*
 * Builds a server-defined form. The form id and version come from the intent; when the backend
 * finds no form the activity closes at once. Fields are placed in descending priority, each mapped
 * to a control by its type and subtype. Controls that implement IFormProxy are collected in
 * display order, and the submit button passes that list with the form to the backend.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder.Forms;
using BackendLibrary.FormProxy;
using BackendLibrary.Utils.i18n;
using Modules.NativeForms;

namespace Frontend.Activities
{
	/// <summary>
	/// A form defined by the server, built from its fields with the native form controls, in the
	/// fields' priority order; the submit button hands the answers to the backend.
	/// </summary>
	[Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class NativeFormActivity : BaseActivity
	{
		/// <summary>
		/// A missing extra is read as -1 for both the id and the version.
		/// </summary>
		public const string FormIdExtra = "FORM_ID";
		public const string FormVersionExtra = "FORM_VERSION";

		private Form _form;
		/// <summary>
		/// Holds only controls that implement IFormProxy; text blocks are not included.
		/// </summary>
		private readonly List<IFormProxy> _answers = new List<IFormProxy>();

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.activity_form);

			_form = LpBackend.Instance.GetFormFromModel(Intent.GetIntExtra(FormIdExtra, -1), Intent.GetLongExtra(FormVersionExtra, -1));
			if (_form == null)
			{
				Finish();
				// Returning stops the rest of OnCreate from using a null form.
				return;
			}
			SupportActionBar.Title = _form.Header;
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			FindViewById<TextView>(Resource.Id.form_header).Text = _form.Header;

			var formRoot = FindViewById<LinearLayout>(Resource.Id.input_form_root);
			// Higher priority comes first: priorities 1, 5 and 3 are shown as 5, 3, 1.
			// OrderByDescending is stable, so ties keep the server's order, and null Fields show
			// no controls.
			foreach (var field in (_form.Fields ?? new List<Field>()).OrderByDescending(field => field.Priority))
			{
				var control = CreateControl(field);
				formRoot.AddView(control);
				if (control is IFormProxy)
				{
					_answers.Add((IFormProxy)control);
				}
			}

			// A null or empty SubmitButton falls back to the localized submit text.
			NavigationButtons.SetOneLongAccentButton(string.IsNullOrEmpty(_form.SubmitButton) ? I18N.SUBMIT : _form.SubmitButton, (sender, args) =>
			{
				HideSoftKeyboard();
				LpBackend.Instance.OnClickedNextButtonOnFormScreen(_answers, _form);
			});
		}

		private View CreateControl(Field field)
		{
			switch (field.Type)
			{
				case ControlType.Number:
					// A number field gets a picker only with the Spinner subtype; otherwise it
					// gets a text input.
					return field.Subtype == ControlSubtype.Spinner ? (View)new FormNumberPicker(this, field) : new FormTextInput(this, field);
				case ControlType.Date:
					return new FormInputDatePicker(this, field);
				case ControlType.Time:
					return new FormInputTimePicker(this, field);
				case ControlType.Select:
					// Multiselect gives checkboxes; any other select subtype gives radio buttons.
					return field.Subtype == ControlSubtype.Multiselect ? (View)new FormCheckboxMultiselect(this, field) : new FormSelectRadio(this, field);
				case ControlType.TextBlock:
					var textBlock = new TextView(this);
					if (field.Subtype == ControlSubtype.SimpleHtml)
					{
						// A null title is passed to FromHtml as an empty string.
						textBlock.TextFormatted = Android.Text.Html.FromHtml(field.Title ?? "");
					}
					else
					{
						textBlock.Text = field.Title;
					}
					return textBlock;
				default:
					// Unknown field types fall back to a plain text input.
					return new FormTextInput(this, field);
			}
		}

		public override ApplicationScreenType GetCurrentScreenType()
		{
			return ApplicationScreenType.FormScreen;
		}
	}
}
