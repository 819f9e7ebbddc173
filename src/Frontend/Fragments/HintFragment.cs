/*
 * Dialog that shows one hint over the whole screen with a translucent theme. NewInstance puts the
 * hint type, the present id and the two hint texts into the arguments; OnCreate reads the type and
 * the id back, and OnCreateView shows the texts. A tap on the hint container closes the dialog and
 * then makes the backend call that belongs to the type. Back does not close it, because it is not
 * cancelable.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Utils.i18n;
using Frontend.Helpers;

namespace Frontend.Fragments
{
	/// <summary>
	/// Full-screen translucent hint with the partner's two texts. A tap anywhere closes it and
	/// tells the backend, which then shows the next hint or the waiting messages.
	/// </summary>
	public class HintFragment : Utils.SafeDialogFragment
	{
		/// <summary>
		/// One of Consts.DialogIds.HINT_*; chooses the backend call made when the hint is tapped.
		/// </summary>
		private int _type;
		/// <summary>
		/// Used only by the present screen hint; it is 0 when no id was given.
		/// </summary>
		private int _cardId;

		/// <summary>
		/// The type is one of Consts.DialogIds.HINT_*; the card id is the present of a present
		/// screen hint.
		/// </summary>
		public static HintFragment NewInstance(int type, Hint hint, int cardId = 0)
		{
			var fragment = new HintFragment();
			var args = new Bundle();
			args.PutInt(Consts.HintType, type);
			args.PutInt(Consts.HintPresentId, cardId);
			args.PutString(Consts.HintPresentText, hint == null || hint.Text1 == null ? null : hint.Text1.Value);
			args.PutString(Consts.HintPresentText2, hint == null || hint.Text2 == null ? null : hint.Text2.Value);
			fragment.Arguments = args;
			return fragment;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			_type = Arguments.GetInt(Consts.HintType);
			_cardId = Arguments.GetInt(Consts.HintPresentId);
			// The style is set before the dialog is built; the translucent theme lets the screen
			// below show through around the hint.
			SetStyle(DialogFragmentStyle.NoTitle, Android.Resource.Style.ThemeTranslucentNoTitleBar);
			Cancelable = false;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// No parent is passed, so the layout's root layout parameters are not applied; the
			// dialog window sizes the view.
			View view = inflater.Inflate(Resource.Layout.single_hint, null);

			SetHintText(view.FindViewById<TextView>(Resource.Id.hint_text), Arguments.GetString(Consts.HintPresentText));
			SetHintText(view.FindViewById<TextView>(Resource.Id.hint_description_text), Arguments.GetString(Consts.HintPresentText2));
			view.FindViewById<TextView>(Resource.Id.hint_press_to_continue).Text = I18N.PRESS_TO_CONTINUE;

			view.FindViewById(Resource.Id.hint_container).Click += OnClickOnHint;
			return view;
		}

		private static void SetHintText(TextView textView, string text)
		{
			textView.Text = text;
			// Only null hides the text, and an empty string stays visible. Invisible keeps the
			// view's space, so the layout does not shift when one text is missing.
			textView.Visibility = text == null ? ViewStates.Invisible : ViewStates.Visible;
		}

		private void OnClickOnHint(object sender, EventArgs eventArgs)
		{
			// The hint closes before the backend is called, so whatever the backend shows next
			// appears with this dialog already gone. A type not listed below only closes the hint.
			Dismiss();
			switch (_type)
			{
				case Consts.DialogIds.HINT_BONUSCARD_MAINSCREEN:
					LpBackend.Instance.OnClickNextButtonOnBonusCardHintOnMainScreen();
					break;
				case Consts.DialogIds.HINT_FIRST_PRESENT_MAINSCREEN:
					LpBackend.Instance.OnClickNextButtonOnFirstPresentHintOnMainScreen();
					break;
				case Consts.DialogIds.HINT_BONUSCARD_SUM_SCREEN:
					LpBackend.Instance.OnClickNextButtonOnValidateBonusCardHint();
					break;
				case Consts.DialogIds.HINT_EXIT_PRESENT_VALIDATION_SCREEN:
					LpBackend.Instance.OnClickNextButtonOnExitPresentValidationHint();
					break;
				case Consts.DialogIds.HINT_GET_PRESENT_SCREEN:
					LpBackend.Instance.OnClickNextButtonOnGetPresentHintOnPresentScreen(_cardId);
					break;
				case Consts.DialogIds.HINT_AUTO_LOYALTY_CARD_SCREEN:
					LpBackend.Instance.OnDigitalQrCodeHintClosed();
					break;
			}
		}
	}
}
