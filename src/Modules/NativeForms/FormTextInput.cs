/*
 * A form field view used through IFormProxy. When built with a Field, it inflates its layout into
 * itself, shows the title and any earlier answer, and picks the keyboard type from the field's
 * subtype. The form later reads the answer with GetAnswer, marks an invalid entry with
 * HightlightWrongAnswer and moves focus with SetFocusToAnswer.
 */
using System;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using BackendLibrary.Backend.ModelFolder.Forms;
using BackendLibrary.FormProxy;
using BackendLibrary.Utils.i18n;
using Frontend.Customviews;

namespace Modules.NativeForms
{
	/// <summary>
	/// Text field of a server form: the field's title above an edit text whose keyboard follows
	/// the field's subtype. The answer is the text as typed.
	/// </summary>
	public class FormTextInput : FrameLayout, IFormProxy
	{
		/// <summary>
		/// Set only by the (Context, Field) constructor. Views made by the other constructors have
		/// no field and no edit text unless a subclass sets them, so the IFormProxy methods would
		/// throw on them.
		/// </summary>
		protected Field _field;
		protected EditText _editText;

		protected FormTextInput (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public FormTextInput (Context context) : base (context)
		{
		}

		public FormTextInput (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		public FormTextInput (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr)
		{
		}

		/// <summary>
		/// Init reads the field, so it runs only here, after the field is set.
		/// </summary>
		public FormTextInput (Context context, Field field) : base (context)
		{
			_field = field;
			Init (context);
		}

		/// <summary>
		/// Called from the base constructor, so a subclass override runs before that subclass's own
		/// constructor body.
		/// </summary>
		protected virtual void Init(Context context)
		{
			// With attachToRoot true the layout becomes a child of this frame, and the returned
			// view is this frame itself.
			View view = LayoutInflater.From (context).Inflate (Resource.Layout.form_text_input_item, this, true);
			view.FindViewById<TextView> (Resource.Id.form_title).Text = _field.Title;

			// The layout must hold a StyledEditText with this id. It is kept as a plain EditText.
			_editText = view.FindViewById<StyledEditText> (Resource.Id.answers_input);
			// An earlier answer is restored through ToString, so a stored number 42 shows as "42".
			_editText.Text = _field.FormAnswer == null ? "" : _field.FormAnswer.ToString ();

			// Each listed subtype sets a class plus a variation or flag. Any other subtype gets
			// plain single-line text.
			switch (_field.Subtype)
			{
				case ControlSubtype.Email:
					_editText.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
					break;
				case ControlSubtype.Number:
					_editText.InputType = InputTypes.ClassNumber;
					break;
				case ControlSubtype.Phone:
					_editText.InputType = InputTypes.ClassPhone;
					break;
				case ControlSubtype.Password:
					_editText.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
					break;
				case ControlSubtype.Multiline:
					_editText.InputType = InputTypes.ClassText | InputTypes.TextFlagMultiLine;
					break;
				case ControlSubtype.CamelCase:
					_editText.InputType = InputTypes.ClassText | InputTypes.TextFlagCapWords;
					break;
				default:
					_editText.InputType = InputTypes.ClassText;
					break;
			}
		}

		public object GetAnswer()
		{
			// Returns the text exactly as typed, untrimmed and unvalidated.
			return _editText.Text;
		}

		public Field GetField()
		{
			return _field;
		}

		public void HightlightWrongAnswer()
		{
			// The same generic message is shown whatever the subtype.
			_editText.Error = I18N.PERSONAL_INFO_SCREEN_ENTER_CORRECT_INFO;
		}

		public void SetFocusToAnswer()
		{
			_editText.RequestFocus ();
		}
	}
}
