/*
 * One dialog fragment serves four steps of account restore and phone confirmation, chosen by a
 * FragmentType stored in its arguments. NewInstance packs the type, a prompt text and, when a
 * question is given, the question id and the "not remember" option. OnCreateDialogView inflates a
 * themed layout, then for the chosen type sets title, prompt, input type and two buttons whose
 * handlers pass the entered text to LpBackend. Some positive buttons leave the dialog open while
 * others dismiss it, and the finished view is added to the container supplied by
 * BaseDialogFragment.
 */
using System;
using System.Text;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Text.Method;
using Android.Graphics.Drawables;
using Android.Text.Style;
using Android.Graphics;
using BackendLibrary;
using BackendLibrary.Backend;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Utils.i18n;
using Frontend.Customviews;
using Frontend.Helpers;
using Android.Support.V4.View;
using Android.Views.InputMethods;


namespace Frontend.Fragments
{
	public class RestorePointsInputFragment : BaseDialogFragment
	{
		public enum FragmentType
		{
			RestoreAccountEnterField,
			RestoreAccountTechsupport,
			ConfirmPhoneEnterPhone,
			ConfirmPhoneEnterCode
		}

		bool _notRememeberButtonShowsTechsupportScreen = false;
		bool _isTechsupportScreen = false;

		Question _question;
		Helpers.QuestionProxy _questionProxy;
		string _text;
		EditText _inputView;

		public RestorePointsInputFragment ()
		{
		}

		/// <summary>
		/// The type is stored as its int value; the question id and option are stored only when a
		/// question is given, so without one the option reads back as false.
		/// </summary>
		public static RestorePointsInputFragment NewInstance (FragmentType type, String text = "", Question question = null, bool notRememeberButtonShowsTechsupportScreen = false)
		{
			var frag = new RestorePointsInputFragment();
			var args = new Bundle();
			args.PutInt("RESTORE_ACCOUNT_ACTIVITY_IS_TECHSUPPORT", (int)type);
			args.PutString("RESTORE_ACCOUNT_ACTIVITY_TEXT", text);
			if (question != null) {
				args.PutInt ("RESTORE_ACCOUNT_ACTIVITY_QUESTION_ID", question.Id);
				args.PutBoolean ("RESTORE_ACCOUNT_ACTIVITY_NOT_REMEMBER_BUTTON_OPTION", notRememeberButtonShowsTechsupportScreen);
			}
			frag.Arguments = args;
			return frag;
		}

		public override void OnCreateDialogView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The inflater is cloned with a DetailedTextTheme wrapper so the layout picks up that
			// theme; it is inflated without a parent and added to the container at the end.
			Android.Views.ContextThemeWrapper contextWrapper = new Android.Views.ContextThemeWrapper (Activity, Resource.Style.DetailedTextTheme);
			ViewGroup view = (ViewGroup)inflater.CloneInContext (contextWrapper).Inflate (Resource.Layout.RestorePointsInputView, null);
			TextView textView = view.FindViewById<TextView> (Resource.Id.restore_account_activity_text);

			// http://stackoverflow.com/questions/31838260/textinputlayout-how-to-change-color-of-bottom-line-border-and-hint
			StyledEditText inputView = view.FindViewById<StyledEditText> (Resource.Id.restore_account_activity_edit_text);
			// Tints the input's underline with the edit_text_hint_color color state list.
			ViewCompat.SetBackgroundTintList(inputView, Resources.GetColorStateList (Resource.Color.edit_text_hint_color));

			// A missing type reads as -1, which matches no case, so no title, prompt or buttons
			// are set, but the view is still added.
			FragmentType fragmentType = (FragmentType)Arguments.GetInt("RESTORE_ACCOUNT_ACTIVITY_IS_TECHSUPPORT", -1);

			var text = Arguments.GetString("RESTORE_ACCOUNT_ACTIVITY_TEXT");

			bool notRememeberButtonShowsTechsupportScreen = Arguments.GetBoolean ("RESTORE_ACCOUNT_ACTIVITY_NOT_REMEMBER_BUTTON_OPTION", false);

			switch (fragmentType) {
			case FragmentType.ConfirmPhoneEnterPhone:
				{
					// Phone entry: no title and a phone keypad; "not remember" writes the restore
					// email to support and closes, while continue sends the typed number and
					// leaves the dialog open.
					SetTitle (null);

					textView.Text = text;
					inputView.InputType = InputTypes.ClassPhone;	
					SetNegativeButton(I18N.NOT_REMEMBER, (sender, args) => {
						LpBackend.Instance.WriteEmailToSupportRestoreAccount();
						Dismiss();
					});
					SetPositiveButton (I18N.CONTINUE, (sender, args) => {		
						LpBackend.Instance.OnClickedGetCodeButtonOnPhoneConfirmationScreen(inputView.Text);
					});

					break;
				}
			case FragmentType.ConfirmPhoneEnterCode:
				{
					SetTitle (null);
					// Code entry: a number keypad; here continue sends the code and also closes
					// the dialog.
					textView.Text = I18N.ENTER_CODE_FROM_SMS;
					inputView.InputType = InputTypes.ClassNumber;

					SetNegativeButton(I18N.I_DO_NOT_RECEIVED_SMS, (sender, args) => {						
						LpBackend.Instance.MakeCallToTechsupport();
						Dismiss();
					});

					SetPositiveButton (I18N.CONTINUE, (sender, args) => {						
						LpBackend.Instance.OnClickedContinueButtonOnPhoneConfirmationCodeScreen(inputView.Text); 
						Dismiss();
					});

					break;
				}
			case FragmentType.RestoreAccountEnterField:
				{
					// The question is looked up among PersonalInfoQuestions by the stored id and
					// must be found, since its Type and Id are read on the next line.
					int questionId = Arguments.GetInt ("RESTORE_ACCOUNT_ACTIVITY_QUESTION_ID", -1);
					var question = Question.GetQuestion(questionId, LpBackend.Instance.PersonalInfoQuestions);
					// The proxy wraps the input so the typed answer can be read back as the
					// question's type.
					var questionProxy = new Helpers.QuestionProxy (inputView, question.Type, question.Id);

					inputView.TextChanged += (sender, args) => {
					};

					SetTitle (I18N.RESTORE_POINTS);
					textView.Text    = text;

					inputView.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;

					// Prefills the previously entered answer, or an empty string if there is none.
					inputView.Text = question.EnteredAnswer == null ? "" : question.EnteredAnswer.ToString ();

					SetNegativeButton (I18N.NOT_REMEMBER.ToLower(), (sender, args) => {
						LpBackend.Instance.OnClickedForgetButtonOnRestorePointsScreen (question, notRememeberButtonShowsTechsupportScreen);
						Dismiss ();
					});
					SetPositiveButton (I18N.CONTINUE, (sender, args) => {
						// Continue sends the proxy, the question and the answer as a string; the
						// dialog stays open for the backend to handle the result.
						LpBackend.Instance.OnClickedContinueButtonOnRestorePointsScreen(questionProxy, question, questionProxy.GetAnswer().ToString());
					});
					break;
				}
			case FragmentType.RestoreAccountTechsupport:
				{
					// Only this type sets Cancelable to true in this method.
					Cancelable = true;

					SetTitle (I18N.RESTORE_POINTS);
					textView.Text    = text;
					// The input field is hidden; the positive button writes the restore email to
					// support and the negative button just closes.
					inputView.Visibility = ViewStates.Gone;	

					SetPositiveButton(I18N.TECHSUPPORT, (sender, args) => {
						LpBackend.Instance.WriteEmailToSupportRestoreAccount();
						Dismiss();
					});
					SetNegativeButton(I18N.CANCEL, (sender, args) => {
						Dismiss();
					});

					break;
				}
			}

			// Attached only after all setup, so the container given by the base class must not be
			// null.
			container.AddView(view);
		}
	}
}
