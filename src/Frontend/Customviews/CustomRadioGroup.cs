/*
 * Makes radio buttons nested inside row layouts behave as one group. Each view added through the
 * one-argument AddView is searched depth-first for its first compound button, which is recorded
 * and subscribed. When any recorded button becomes checked, every other checked one is unchecked.
 * GetCheckedViewContainer then reports the row holding the checked button rather than the button
 * itself.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Frontend.Customviews
{
    /// <summary>
    /// Radio group whose radio buttons sit inside row layouts: checking one unchecks the others.
    /// </summary>
    public class CustomRadioGroup : LinearLayout
    {
        private readonly List<CompoundButton> _buttons = new List<CompoundButton>();

        protected CustomRadioGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CustomRadioGroup(Context context) : base(context)
        {
        }

        public CustomRadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CustomRadioGroup(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public override void AddView(View child)
        {
            base.AddView(child);

            var button = FindCompoundButton(child);
            // The Contains check keeps a button that is added again from getting a second handler.
            if (button != null && !_buttons.Contains(button))
            {
                _buttons.Add(button);
                button.CheckedChange += OnButtonCheckedChange;
            }
        }

        private void OnButtonCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs args)
        {
            // Unchecking fires this handler again with IsChecked false, which returns here, so the
            // loop below never recurses.
            if (!args.IsChecked)
            {
                return;
            }

            foreach (var button in _buttons)
            {
                if (button != sender && button.Checked)
                {
                    button.Checked = false;
                }
            }
        }

        /// <summary>
        /// The row (direct child) whose radio button is checked, or null.
        /// </summary>
        public View GetCheckedViewContainer()
        {
            // Scans all direct children, not only the recorded buttons, and returns the first row
            // whose button is checked.
            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                var button = FindCompoundButton(child);
                if (button != null && button.Checked)
                {
                    return child;
                }
            }
            return null;
        }

        private static CompoundButton FindCompoundButton(View view)
        {
            // A compound button is its own result. Otherwise the children are searched in order
            // and the first button found at any depth wins, so a row holding two buttons counts
            // only the first.
            var button = view as CompoundButton;
            if (button != null)
            {
                return button;
            }

            var group = view as ViewGroup;
            if (group == null)
            {
                return null;
            }

            for (int i = 0; i < group.ChildCount; i++)
            {
                button = FindCompoundButton(group.GetChildAt(i));
                if (button != null)
                {
                    return button;
                }
            }
            return null;
        }
    }
}
