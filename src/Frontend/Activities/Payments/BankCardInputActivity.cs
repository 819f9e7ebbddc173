/*
 * Collects a new card's number, expiry and CVV plus a remember flag, and hands them to the backend
 * when pay is tapped. The backend answers through the static ShowFieldError, which finds the open
 * instance of this screen and puts the message on the matching field. Errors from an earlier
 * attempt are cleared on each tap, so only fields marked by the latest check show one.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.UserInterface;
using BackendLibrary.Utils.i18n;

namespace Frontend.Activities.Payments
{
    /// <summary>
    /// Paying with a new card: number, expiry as MM/YY, CVV (with a hint where to find it) and
    /// whether to remember the card. The backend checks the fields and marks the wrong ones.
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class BankCardInputActivity : BaseActivity
    {
        private EditText _cardNumberInput;
        private EditText _dateInput;
        private EditText _cvvInput;
        private CheckBox _rememberCheckBox;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_bank_card_input);

            SupportActionBar.Title = I18N.OTHER_CREDIT_CARD;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _cardNumberInput = FindViewById<EditText>(Resource.Id.card_number);
            _cardNumberInput.Hint = I18N.CREDIT_CARD_NUMBER;
            _dateInput = FindViewById<EditText>(Resource.Id.card_date_input);
            _dateInput.Hint = I18N.MMYY_HINT;
            _cvvInput = FindViewById<EditText>(Resource.Id.cvv_input);
            _cvvInput.Hint = I18N.CREDIT_CARD_CVV;

            var cvvHintButton = FindViewById<Button>(Resource.Id.info_button);
            cvvHintButton.Text = "?";
            cvvHintButton.Click += (sender, args) => LpBackend.Instance.OnClickedShowCVVHint();

            _rememberCheckBox = FindViewById<CheckBox>(Resource.Id.use_again_checkbox);
            _rememberCheckBox.Text = I18N.REMEMBER_THIS_CARD;

            var payButton = FindViewById<Button>(Resource.Id.pay_button);
            payButton.Text = I18N.PAY;
            payButton.Click += (sender, args) =>
            {
                PreventViewDoubleClick(payButton);
                HideSoftKeyboard();
                // Cleared before the backend call so a field fixed since the last attempt loses
                // its old message; only what ShowFieldError sets again stays visible.
                _cardNumberInput.Error = null;
                _dateInput.Error = null;
                _cvvInput.Error = null;
                // Null texts become empty strings, so the backend always receives four non-null
                // values.
                LpBackend.Instance.OnClickedPayFromNewCardButton(_cardNumberInput.Text ?? "", _dateInput.Text ?? "", _cvvInput.Text ?? "", _rememberCheckBox.Checked);
            };
        }

        public override ApplicationScreenType GetCurrentScreenType()
        {
            return ApplicationScreenType.BankCardInputInfomationScreen;
        }

        /// <summary>
        /// Marks the field of the error on the card input screen in front.
        /// </summary>
        public static void ShowFieldError(string error, TextFieldErrorType type)
        {
            // Posted to the main looper so the fields are always changed on the UI thread,
            // whichever thread calls this method.
            new Handler(Looper.MainLooper).Post(() =>
            {
                // Static, so it acts on whichever instance is open: the last BankCardInputActivity
                // among the alive activities is used, and when none is open the message is
                // dropped.
                var activity = GetAliveActivities().OfType<BankCardInputActivity>().LastOrDefault();
                if (activity == null)
                {
                    return;
                }
                // Any other error type leaves all three fields unchanged.
                switch (type)
                {
                    case TextFieldErrorType.BankCardPanError:
                        activity._cardNumberInput.Error = error;
                        break;
                    case TextFieldErrorType.BankCardDateError:
                        activity._dateInput.Error = error;
                        break;
                    case TextFieldErrorType.BankCardCvvError:
                        activity._cvvInput.Error = error;
                        break;
                }
            });
        }
    }
}
