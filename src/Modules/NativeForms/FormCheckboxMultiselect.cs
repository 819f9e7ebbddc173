/*
 * Builds a multi-choice form input. Each of the field's answers becomes an inflated row that
 * carries its answer id in a view tag, and the row starts checked when the field's saved answer
 * list contains that id. GetAnswer later walks the same rows in order and reads the ids back from
 * the tags, so those rows are the only state the two share. The result is a List<int> of checked
 * ids, the same shape the constructor reads from FormAnswer, so storing that value back into
 * FormAnswer restores the checks.
 */
using System;
using Android.Widget;
using Android.Views;
using Android.Content;
using Android.Util;
using BackendLibrary.FormProxy;
using BackendLibrary.Backend.ModelFolder.Forms;

namespace Modules.NativeForms
{
	public class FormCheckboxMultiselect : FrameLayout, IFormProxy
	{
		/// <summary>
		/// Its Answers decide which rows exist, and its FormAnswer decides which rows start
		/// checked.
		/// </summary>
		protected BackendLibrary.Backend.ModelFolder.Forms.Field _field;
		protected LinearLayout _layoutGroup;

		/// <summary>
		/// These constructors inflate nothing and set no field, while GetAnswer and GetField use
		/// state that the (Context, Field) constructor sets.
		/// </summary>
		protected FormCheckboxMultiselect (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public FormCheckboxMultiselect (Context context) : base (context)
		{
		}

		public FormCheckboxMultiselect (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		public FormCheckboxMultiselect (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr)
		{
		}

		public FormCheckboxMultiselect (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr, defStyleRes)
		{
		}

		public FormCheckboxMultiselect(Context context, Field field) : base(context)
		{
			_field = field;
			// With attachToRoot true the layout is added under this FrameLayout, and the returned
			// view is this frame, so the lookup below searches inside it.
			View view = LayoutInflater.From (context).Inflate (Resource.Layout.form_checkbox_multiselect, this, true);

			_layoutGroup = view.FindViewById<LinearLayout> (Resource.Id.form_checkbox_multiselect_wrapper);

			// The `as` cast yields null when FormAnswer is absent or is not a List<int>, and then
			// no box starts checked.
			var currentAnswers = _field.FormAnswer as System.Collections.Generic.List<int>;

			foreach(var answer in _field.Answers)
			{
				// With attachToRoot false the row gets the group's layout params, and the explicit
				// AddView below adds it.
				View answerView = LayoutInflater.From (context).Inflate (Resource.Layout.listitem_multi_answer, _layoutGroup, false);
				answerView.FindViewById<TextView> (Resource.Id.listitem_answer_title).Text = answer.Value;
				// GetAnswer reads this tag back, and it skips any row without one.
				answerView.SetTag (Resource.Id.tag_id, answer.Id);
				_layoutGroup.AddView (answerView);

				if(currentAnswers != null)
				{
					// Example: with FormAnswer {3, 7} and answers 3, 5, 7, the first and third
					// rows start checked.
					if(currentAnswers.Contains (answer.Id))
					{
						answerView.FindViewById<CheckBox> (Resource.Id.chbox_checked).Checked = true;
					}
				}
			}
		}

		public object GetAnswer()
		{
			var resultAnswerList = new System.Collections.Generic.List<int> ();

			// Children are visited in order, so ids come out in the field's answer order, not in
			// click order.
			for(int i = 0; i < _layoutGroup.ChildCount; ++i)
			{
				var childrenView = _layoutGroup.GetChildAt (i);
				var answerId = childrenView.GetTag (Resource.Id.tag_id);

				if(answerId != null)
				{
					// The tag comes back as an object, so it is turned to text and parsed: a tag
					// printing "3" gives 3.
					int answerIntId = Convert.ToInt32 (answerId.ToString ());
					if(childrenView.FindViewById<CheckBox> (Resource.Id.chbox_checked).Checked)
						resultAnswerList.Add (answerIntId);
				}
			}
				
			// When nothing is checked this is an empty list, not null.
			return resultAnswerList;
		}

		public BackendLibrary.Backend.ModelFolder.Forms.Field GetField()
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
