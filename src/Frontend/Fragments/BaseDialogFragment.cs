/*
 * Dialog frame whose own layout holds a title, a content container and two buttons, all hidden at
 * first. OnCreateView inflates that layout, hides all three, then calls the subclass's
 * OnCreateDialogView to fill the container. The subclass may then call SetTitle and the button
 * setters, which show each part only when it gets text. Each button keeps the handler it was last
 * given, so that the handler can be removed when it is replaced.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Frontend.Fragments
{
    /// <summary>
    /// Common message box frame: a title, the content a subclass adds to the container in
    /// OnCreateDialogView, and up to two buttons. Not cancelable unless the subclass says so.
    /// </summary>
    public abstract class BaseDialogFragment : global::Utils.SafeDialogFragment
    {
        private TextView _titleView;
        private Button _positiveButton;
        private Button _negativeButton;

        /// <summary>
        /// The handler now attached to the positive button; it is kept so that the next
        /// SetPositiveButton call can detach it.
        /// </summary>
        private EventHandler _positiveAction;
        private EventHandler _negativeAction;

        public abstract void OnCreateDialogView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState);

        public override void OnCreate(Bundle savedInstanceState)
        {
            // The style has to be set before base.OnCreate builds the dialog; dropping the system
            // title leaves only the layout's own title line.
            SetStyle(StyleNoTitle, 0);
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The default is set before the subclass runs, so an OnCreateDialogView that sets
            // Cancelable afterwards overrides it.
            Cancelable = false;

            View view = inflater.Inflate(Resource.Layout.lp_dialog_layout, container, false);

            _titleView = view.FindViewById<TextView>(Resource.Id.dialog_title);
            _positiveButton = view.FindViewById<Button>(Resource.Id.dialog_positive_button);
            _negativeButton = view.FindViewById<Button>(Resource.Id.dialog_negative_button);

            // A subclass that never calls SetTitle or a button setter leaves that part hidden.
            _titleView.Visibility = ViewStates.Gone;
            _positiveButton.Visibility = ViewStates.Gone;
            _negativeButton.Visibility = ViewStates.Gone;

            // The views are found before this call, so SetTitle and the button setters already
            // work inside OnCreateDialogView.
            OnCreateDialogView(inflater, view.FindViewById<ViewGroup>(Resource.Id.dialog_container), savedInstanceState);

            return view;
        }

        /// <summary>
        /// A null or empty title hides the title line.
        /// </summary>
        protected void SetTitle(string title)
        {
            _titleView.Text = title;
            _titleView.Visibility = string.IsNullOrEmpty(title) ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// A button with no text stays hidden.
        /// </summary>
        protected void SetPositiveButton(string text, EventHandler action)
        {
            _positiveAction = SetButton(_positiveButton, text, _positiveAction, action);
        }

        protected void SetNegativeButton(string text, EventHandler action)
        {
            _negativeAction = SetButton(_negativeButton, text, _negativeAction, action);
        }

        /// <summary>
        /// The old handler is detached before the new one is attached, so repeated calls never
        /// stack handlers; a null newAction leaves the button with no handler. The returned handler
        /// must be stored by the caller for the next swap.
        /// </summary>
        private static EventHandler SetButton(Button button, string text, EventHandler oldAction, EventHandler newAction)
        {
            button.Text = text;
            button.Visibility = string.IsNullOrEmpty(text) ? ViewStates.Gone : ViewStates.Visible;
            if (oldAction != null)
            {
                button.Click -= oldAction;
            }
            if (newAction != null)
            {
                button.Click += newAction;
            }
            return newAction;
        }
    }
}
