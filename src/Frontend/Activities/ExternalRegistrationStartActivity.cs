using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.UserInterface;
using BackendLibrary.Utils.i18n;

namespace Frontend.Activities
{
	/// <summary>
	/// First step of the registration in the partner's system: the phone number and the
	/// agreement. The backend then opens the SMS code screen for a known client or the form for
	/// a new one.
	/// </summary>
	[Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ExternalRegistrationStartActivity : BaseActivity
	{
		public const string PhoneExtra = "PHONE";

		private EditText _phoneInput;
		private CheckBox _agreementCheckBox;

		/// <summary>
		/// Puts ten typed digits after the prefix into the mask the backend checks,
		/// "prefix (ddd) ddd-dd-dd", as a masked phone field does; anything else stays as typed.
		/// </summary>
		public static string ToMaskedPhone(string text)
		{
			var prefix = LpBackend.Instance.PhonePrefix ?? "";
			text = text ?? "";
			var digits = new string((text.StartsWith(prefix) ? text.Substring(prefix.Length) : text).Where(char.IsDigit).ToArray());
			if (digits.Length != 10)
			{
				return text;
			}
			return prefix + " (" + digits.Substring(0, 3) + ") " + digits.Substring(3, 3) + "-" + digits.Substring(6, 2) + "-" + digits.Substring(8, 2);
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.activity_external_registration_greeting);
			SupportActionBar.Title = LpBackend.Instance.ApplicationName;

			FindViewById<TextView>(Resource.Id.phone_number_prompt).Text = I18N.PHONE;
			_phoneInput = FindViewById<EditText>(Resource.Id.phone_input);
			_phoneInput.Text = LpBackend.Instance.PhonePrefix + " ";
			_phoneInput.Hint = LpBackend.Instance.PhonePrefix + " (___) ___-__-__";
			_agreementCheckBox = FindViewById<CheckBox>(Resource.Id.checkbox);
			_agreementCheckBox.Text = I18N.USER_LICENCE_AGREEMENT_HEADER;

			var infoButton = FindViewById<Button>(Resource.Id.info_button);
			infoButton.Text = I18N.INFO;
			infoButton.Click += (sender, args) => LpBackend.Instance.OnClickedInfoButtonOnExternalRegistrationStartScreen();

			NavigationButtons.SetOneLongAccentButton(I18N.NEXT, (sender, args) =>
			{
				HideSoftKeyboard();
				_phoneInput.Error = null;
				LpBackend.Instance.OnClickedNextButtonOnExternalRegistrationStartScreen(ToMaskedPhone(_phoneInput.Text), _agreementCheckBox.Checked);
			});
		}

		protected override void OnResume()
		{
			base.OnResume();
			LpFrontend.CurrentScreenType = ApplicationScreenType.ExternalRegistrationStartScreen;
		}

		public void ShowFieldError(string error, TextFieldErrorType type)
		{
			if (type == TextFieldErrorType.ExternalRegistrationStartScreenPhoneError)
			{
				_phoneInput.Error = error;
			}
		}

		/// <summary>
		/// Without a registration the application cannot go on: Back closes it.
		/// </summary>
		public override void OnBackPressed()
		{
			LpBackend.Instance.Frontend.ExitApplication();
		}

		public override ApplicationScreenType GetCurrentScreenType()
		{
			return ApplicationScreenType.ExternalRegistrationStartScreen;
		}
	}
}
