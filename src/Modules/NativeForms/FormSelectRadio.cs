/*
 * Builds a single-choice form input. Each of the field's answers becomes a row inside a
 * CustomRadioGroup, tagged with its answer id and pre-selected when the field's saved List<int>
 * contains that id. GetAnswer asks the group for the checked row and reads its tag back. It wraps
 * the id in a one-item list, the same List<int> shape the constructor consumes. It returns null
 * when nothing is checked or the row has no tag.
 */
using System;
using Android.Widget;
using Android.Views;
using Android.Content;
using Frontend.Customviews;
using BackendLibrary.FormProxy;
using BackendLibrary.Backend.ModelFolder.Forms;

namespace Modules.NativeForms
{
	public class FormSelectRadio : FrameLayout, IFormProxy
	{
		protected BackendLibrary.Backend.ModelFolder.Forms.Field _field;
		protected CustomRadioGroup _radioGroup;

		protected FormSelectRadio (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public FormSelectRadio (Context context) : base (context)
		{
		}

		public FormSelectRadio (Context context, Android.Util.IAttributeSet attrs) : base (context, attrs)
		{
		}

		public FormSelectRadio (Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr)
		{
		}

		public FormSelectRadio (Context context, Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr, defStyleRes)
		{
		}
			
		public FormSelectRadio(Context context, Field field) : base(context)
		{
			_field = field;

			View view = LayoutInflater.From (context).Inflate (Resource.Layout.form_select_radio, this, true);

			_radioGroup = view.FindViewById<CustomRadioGroup> (Resource.Id.form_select_radio_wrapper);

			// This is null when FormAnswer is missing or is not a List<int>, and then no radio
			// starts selected.
			var currentAnswers = _field.FormAnswer as System.Collections.Generic.List<int>;

			foreach(var answer in _field.Answers)
			{
				View answerView = LayoutInflater.From (context).Inflate (Resource.Layout.listitem_answer, _radioGroup, false);
				answerView.FindViewById<TextView> (Resource.Id.listitem_answer_title).Text = answer.Value;
				// GetAnswer reads this tag from the checked row to recover the answer id.
				answerView.SetTag (Resource.Id.tag_id, answer.Id);
				_radioGroup.AddView (answerView);

				if(currentAnswers != null)
				{
					if(currentAnswers.Contains (answer.Id))
					{
						// Example: with a saved list of {5} and answers 3 and 5, the second row's
						// radio starts checked.
						answerView.FindViewById<RadioButton> (Resource.Id.radio).Checked = true;
					}
				}
			}
		}

		public object GetAnswer()
		{
			// The id tag was set on the row view, not on the radio inside it, so the row container
			// is read here.
			var checkedView = _radioGroup.GetCheckedViewContainer ();
			if(checkedView == null)
				return null;

			var answerId = checkedView.GetTag (Resource.Id.tag_id);
			if(answerId == null)
				return null;
			
			// The tag is parsed from its text, so a tag printing "5" yields [5].
			int answerIntId = Convert.ToInt32 (answerId.ToString ());
			return new System.Collections.Generic.List<int>() { answerIntId };
		}

		public Field GetField()
		{
			return _field;
		}

		public void HightlightWrongAnswer()
		{
		}

		public void SetFocusToAnswer()
		{
		}
	}
}
