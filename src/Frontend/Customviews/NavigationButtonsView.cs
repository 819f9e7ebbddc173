/*
 * A bar that shows either one long accent button or a left and right pair, never both at once. The
 * three buttons are inflated and hidden on construction. Each setter shows its own layout and
 * hides the other, and swaps click handlers through ReplaceHandler, which keeps every button's
 * last handler in a field so it can be removed later. Calling a setter again therefore replaces
 * the text and action instead of stacking them.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Frontend.Customviews
{
    /// <summary>
    /// Bottom navigation bar: either one long accent button or a left and a right button.
    /// </summary>
    public class NavigationButtonsView : LinearLayout
    {
        private Button _leftButton;
        private Button _rightButton;
        private Button _singleButton;

        /// <summary>
        /// The handlers attached last, kept so the next setter can detach them.
        /// </summary>
        private EventHandler _leftAction;
        private EventHandler _rightAction;
        private EventHandler _singleAction;

        protected NavigationButtonsView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public NavigationButtonsView(Context context) : base(context)
        {
            Initialize(context);
        }

        public NavigationButtonsView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public NavigationButtonsView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context);
        }

        private void Initialize(Context context)
        {
            // Attaches the layout with this view as its root, so the buttons are found on this
            // view; all three stay hidden until a setter runs.
            Inflate(context, Resource.Layout.navigation_buttons, this);

            _leftButton = FindViewById<Button>(Resource.Id.navigation_button_left);
            _rightButton = FindViewById<Button>(Resource.Id.navigation_button_right);
            _singleButton = FindViewById<Button>(Resource.Id.navigation_button_single);

            _leftButton.Visibility = ViewStates.Gone;
            _rightButton.Visibility = ViewStates.Gone;
            _singleButton.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// The long button; it is the only one shown after SetOneLongAccentButton.
        /// </summary>
        public View SingleNaviButton
        {
            get { return _singleButton; }
        }

        /// <summary>
        /// Hides the pair but leaves their handlers attached; a later SetButtons call replaces
        /// them.
        /// </summary>
        public void SetOneLongAccentButton(string text, EventHandler onClick)
        {
            _leftButton.Visibility = ViewStates.Gone;
            _rightButton.Visibility = ViewStates.Gone;

            _singleButton.Visibility = ViewStates.Visible;
            _singleButton.Text = text;
            _singleAction = ReplaceHandler(_singleButton, _singleAction, onClick);
        }

        public void SetButtons(string leftText, EventHandler leftAction, string rightText, EventHandler rightAction)
        {
            _singleButton.Visibility = ViewStates.Gone;

            _leftButton.Visibility = ViewStates.Visible;
            _leftButton.Text = leftText;
            _leftAction = ReplaceHandler(_leftButton, _leftAction, leftAction);

            _rightButton.Visibility = ViewStates.Visible;
            _rightButton.Text = rightText;
            _rightAction = ReplaceHandler(_rightButton, _rightAction, rightAction);
        }

        /// <summary>
        /// Each button runs only the handler set last.
        /// </summary>
        private static EventHandler ReplaceHandler(Button button, EventHandler oldHandler, EventHandler newHandler)
        {
            // Passing A and then B removes A, so only B runs. A null new handler leaves the button
            // with none, and the null that is returned means nothing is removed on the next call.
            if (oldHandler != null)
            {
                button.Click -= oldHandler;
            }
            if (newHandler != null)
            {
                button.Click += newHandler;
            }
            return newHandler;
        }
    }
}
