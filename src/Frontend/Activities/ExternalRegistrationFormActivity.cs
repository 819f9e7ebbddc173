/*
 * Collects a new client's phone, name, surname and, when the settings have an email question, the
 * e-mail. The phone is filled from the start screen's intent extra, and the other hints come from
 * the partner's question texts. Next clears the old errors and passes the masked phone and the
 * fields to the backend. The backend reports each rejected field back through ShowFieldError,
 * which picks the input from the error type.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.UserInterface;
using BackendLibrary.Utils.i18n;

namespace Frontend.Activities
{
	/// <summary>
	/// Registration of a new client in the partner's system: phone, name, surname and, when the
	/// partner asks for it, the e-mail. The backend marks the wrong fields.
	/// </summary>
	[Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ExternalRegistrationFormActivity : BaseActivity
	{
		private EditText _phoneInput;
		private EditText _nameInput;
		private EditText _surnameInput;
		private EditText _emailInput;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.activity_external_registration_register);
			SupportActionBar.Title = LpBackend.Instance.ApplicationName;
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			_phoneInput = FindViewById<EditText>(Resource.Id.phone_input);
			// Carries over the phone entered on the start screen; a missing extra leaves the field
			// empty.
			_phoneInput.Text = Intent.GetStringExtra(ExternalRegistrationStartActivity.PhoneExtra);
			_phoneInput.Hint = I18N.PHONE;
			_nameInput = FindViewById<EditText>(Resource.Id.name_input);
			_nameInput.Hint = QuestionText(QuestionMeta.Name);
			_surnameInput = FindViewById<EditText>(Resource.Id.surname_input);
			_surnameInput.Hint = QuestionText(QuestionMeta.Surname);

			var emailQuestion = LpBackend.Instance.ExternalRegistrationSettings.EmailQuestion;
			_emailInput = FindViewById<EditText>(Resource.Id.email_input);
			// With no email question the field is hidden, and its text is never sent.
			_emailInput.Visibility = emailQuestion == null ? ViewStates.Gone : ViewStates.Visible;
			_emailInput.Hint = emailQuestion == null ? null : emailQuestion.Text;

			NavigationButtons.SetOneLongAccentButton(I18N.NEXT, (sender, args) =>
			{
				HideSoftKeyboard();
				// All errors are cleared before each attempt, so only errors reported for this
				// submission stay visible.
				_phoneInput.Error = null;
				_nameInput.Error = null;
				_surnameInput.Error = null;
				_emailInput.Error = null;
				// The email argument is null rather than the hidden field's text when there is no
				// email question.
				LpBackend.Instance.OnClickedNextButtonOnExternalRegistrationFormScreen(ExternalRegistrationStartActivity.ToMaskedPhone(_phoneInput.Text),
					_nameInput.Text, _surnameInput.Text, emailQuestion == null ? null : _emailInput.Text);
			});
		}

		/// <summary>
		/// The text of the partner's personal-info question for this field, as its placeholder.
		/// </summary>
		private static string QuestionText(QuestionMeta meta)
		{
			var questions = Engine.Instance.Model.PartnerInfo.Questions;
			// Null questions or no question with this MetaData give a null hint; with duplicates,
			// the first wins.
			var question = questions == null ? null : questions.FirstOrDefault(candidate => candidate.MetaData == meta);
			return question == null ? null : question.Text;
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Records the screen type again on every resume, so returning to this screen restores
			// it.
			LpFrontend.CurrentScreenType = ApplicationScreenType.ExternalRegistrationFormScreen;
		}

		public void ShowFieldError(string error, TextFieldErrorType type)
		{
			// Error types for other screens fall through and change nothing.
			switch (type)
			{
				case TextFieldErrorType.ExternalRegistrationFormScreenPhoneError:
					_phoneInput.Error = error;
					break;
				case TextFieldErrorType.ExternalRegistrationFormScreenNameError:
					_nameInput.Error = error;
					break;
				case TextFieldErrorType.ExternalRegistrationFormScreenSurnameError:
					_surnameInput.Error = error;
					break;
				case TextFieldErrorType.ExternalRegistrationFormScreenEmailError:
					_emailInput.Error = error;
					break;
			}
		}

		public override ApplicationScreenType GetCurrentScreenType()
		{
			return ApplicationScreenType.ExternalRegistrationFormScreen;
		}
	}
}
