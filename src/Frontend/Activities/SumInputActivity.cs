using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.Utils.i18n;
using Frontend.Helpers;

namespace Frontend.Activities
{
	/// <summary>
	/// Entry of the purchase sum for the bonus card or of the amount to pay with points; Next hands
	/// the text as typed to the backend, which checks it.
	/// </summary>
	[Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class SumInputActivity : BaseActivity
	{
		private Card _card;
		private EditText _sumInput;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			_showPointsAction = true;
			SetContentView(Resource.Layout.activity_sum_input);

			_card = LpBackend.Instance.GetCard(Intent.GetIntExtra(Consts.SumInputActivityCardId, -1));
			SupportActionBar.Title = _card == null ? "" : _card.PreviewText;
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			FindViewById<TextView>(Resource.Id.title_text).Text = Intent.GetStringExtra(Consts.SumInputActivityText);
			_sumInput = FindViewById<EditText>(Resource.Id.input_sum_string);
			// A scaled sum (multiplier other than 1) may have a fractional part.
			_sumInput.InputType = Intent.GetBooleanExtra(Consts.SumInputActivityDot, false)
				? InputTypes.ClassNumber | InputTypes.NumberFlagDecimal
				: InputTypes.ClassNumber;

			NavigationButtons.SetOneLongAccentButton(I18N.NEXT, (sender, args) =>
			{
				HideSoftKeyboard();
				LpBackend.Instance.OnClickedNextButtonOnSumInputScreen(_sumInput.Text, _card);
			});

			if (_card is BonusCard)
			{
				LpBackend.Instance.OnBonusCardSumInputScreenOpened();
			}
		}

		public override ApplicationScreenType GetCurrentScreenType()
		{
			return ApplicationScreenType.SumInputScreen;
		}
	}
}
