/*
 * Implements a counter input with a value label that starts at "1", a description showing the
 * field title, and minus and plus buttons. Each button parses the label, steps it by one and
 * writes it back. The label text is the only state, and both click handlers and GetAnswer share
 * it. GetAnswer returns that text as a string rather than a number.
 */
using System;
using Android.Widget;
using Android.Views;
using BackendLibrary.FormProxy;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Frontend.Helpers;
using BackendLibrary.Backend.ModelFolder.Forms;

namespace Modules.NativeForms
{
	public class FormNumberPicker : LinearLayout, IFormProxy
	{
		private BackendLibrary.Backend.ModelFolder.Forms.Field _field;
		private TextView _valueView;
		private TextView _descriptionView;

		protected FormNumberPicker (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public FormNumberPicker (Context context) : base (context)
		{
		}

		public FormNumberPicker (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		public FormNumberPicker (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr)
		{
		}

		public FormNumberPicker (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr, defStyleRes)
		{
		}

		public FormNumberPicker(Context context, Field field) : base(context)
		{
			_field = field;
			// Init reads _field.Title, so the field has to be assigned first.
			Init (context);
		}

		private void Init(Context context)
		{
			View view = LayoutInflater.From (context).Inflate (Resource.Layout.form_number_picker, this, true);
			_valueView = view.FindViewById<TextView> (Resource.Id.form_number_picker_value);
			_descriptionView = view.FindViewById<TextView> (Resource.Id.form_number_picker_description);

			// This is the starting value, and the minus handler will not step below 1.
			_valueView.Text = "1";
			_descriptionView.Text = _field.Title;
			var minusButton = view.FindViewById<TextView> (Resource.Id.form_number_picker_minus);
			var plusButton = view.FindViewById<TextView> (Resource.Id.form_number_picker_plus);

			// Both buttons are drawn with this one loaded typeface.
			var typeface = FontsLoader.LoadTypeface (context, "icon_fonts.ttf");
			minusButton.SetTypeface (typeface, TypefaceStyle.Normal);
			plusButton.SetTypeface (typeface, TypefaceStyle.Normal);

			minusButton.Text = "-";
			plusButton.Text = "+";

			minusButton.Click += delegate
			{
				// Example: the label "4" becomes "3", while the label "1" returns early unchanged.
				var value = Convert.ToInt32 (_valueView.Text);
				if (value == 1)
					return;

				_valueView.Text = (--value).ToString ();
			};

			plusButton.Click += delegate
			{
				// The value lives only in the label text, so each click re-reads it: "1" becomes
				// "2".
				var value = Convert.ToInt32 (_valueView.Text);
				_valueView.Text = (++value).ToString ();
			};
		}


		public object GetAnswer()
		{
			// The answer is the label's string, for example "3", not an int.
			return _valueView.Text;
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
