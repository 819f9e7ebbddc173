/*
 * Takes the code sent by SMS for the phone passed in through
 * ExternalRegistrationStartActivity.PhoneExtra, and sends phone and code to the backend on Next. A
 * countdown keeps the request-again button disabled for 60 seconds and updates the timer text each
 * second. RestartTimer starts it on create and is public so it can be run again after another code
 * is sent. The timer is cancelled on destroy.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.UserInterface;
using BackendLibrary.Utils.i18n;
using Frontend.Helpers;

namespace Frontend.Activities
{
	/// <summary>
	/// Entry of the code the partner's system sent by SMS. A new code may be asked for when the
	/// timer has run out.
	/// </summary>
	[Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class SmsAuthorizationActivity : BaseActivity
	{
		private const int RequestSmsAgainAfterSeconds = 60;

		private string _phone;
		private EditText _codeInput;
		private TextView _timerText;
		private Button _requestSmsButton;
		private AndroidCountDownTimer _timer;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.activity_sms_authorization);
			SupportActionBar.Title = LpBackend.Instance.ApplicationName;
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			_phone = Intent.GetStringExtra(ExternalRegistrationStartActivity.PhoneExtra);
			FindViewById<TextView>(Resource.Id.sms_sent_text).Text = I18N.ENTER_CODE_FROM_SMS;
			_codeInput = FindViewById<EditText>(Resource.Id.sms_code_input);
			_codeInput.Hint = I18N.ENTER_CODE_FROM_SMS_WATERMARK;
			_timerText = FindViewById<TextView>(Resource.Id.code_timer);
			_requestSmsButton = FindViewById<Button>(Resource.Id.sms_problems);
			_requestSmsButton.Text = I18N.I_DO_NOT_RECEIVED_SMS;
			_requestSmsButton.Click += (sender, args) => LpBackend.Instance.OnClickedRequestSmsOnExternalSmsConfirmationScreen(_phone);

			NavigationButtons.SetOneLongAccentButton(I18N.NEXT, (sender, args) =>
			{
				HideSoftKeyboard();
				_codeInput.Error = null;
				// The error is cleared first so only a mark set again through ShowFieldError is
				// shown.
				LpBackend.Instance.OnClickedNextButtonOnExternalSmsConfirmationScreen(_phone, _codeInput.Text);
			});

			RestartTimer();
		}

		/// <summary>
		/// A code was sent: a new one may be asked for when the timer has run out.
		/// </summary>
		public void RestartTimer()
		{
			// The running countdown is cancelled so two timers never update the same text and
			// button.
			if (_timer != null)
			{
				_timer.Cancel();
			}
			_requestSmsButton.Enabled = false;
			_timerText.Text = LpBackend.Instance.GetSmsAuthorizationTimerText(RequestSmsAgainAfterSeconds);
			_timer = new AndroidCountDownTimer(RequestSmsAgainAfterSeconds * 1000, 1000, () =>
			{
				_timerText.Text = LpBackend.Instance.GetSmsAuthorizationTimerText(0);
				_requestSmsButton.Enabled = true;
			}, millisUntilFinished => _timerText.Text = LpBackend.Instance.GetSmsAuthorizationTimerText((int)((millisUntilFinished + 999) / 1000)));
			_timer.Start();
		}

		protected override void OnResume()
		{
			base.OnResume();
			LpFrontend.CurrentScreenType = ApplicationScreenType.SmsAuthorizationScreen;
		}

		protected override void OnDestroy()
		{
			// Stops the countdown so its callbacks do not keep running after the screen is gone.
			if (_timer != null)
			{
				_timer.Cancel();
			}
			base.OnDestroy();
		}

		public void ShowFieldError(string error, TextFieldErrorType type)
		{
			// Other error types are ignored here.
			if (type == TextFieldErrorType.ExternalRegistrationFormSmsCodeError)
			{
				_codeInput.Error = error;
			}
		}

		public override ApplicationScreenType GetCurrentScreenType()
		{
			return ApplicationScreenType.SmsAuthorizationScreen;
		}
	}
}
