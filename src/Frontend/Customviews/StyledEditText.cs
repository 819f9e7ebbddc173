/*
 * Text field type used by the app's forms and input dialogs; each constructor only hands its
 * arguments to EditText, so it looks and behaves exactly like a plain EditText.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Frontend.Customviews
{
    /// <summary>
    /// Text field of the forms and input dialogs, declared in layouts.
    /// </summary>
    public class StyledEditText : EditText
    {
        /// <summary>
        /// Used by the Xamarin runtime when it wraps a Java instance that already exists; the two
        /// attribute constructors are the ones layout inflation calls.
        /// </summary>
        protected StyledEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public StyledEditText(Context context) : base(context)
        {
        }

        public StyledEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public StyledEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }
    }
}
