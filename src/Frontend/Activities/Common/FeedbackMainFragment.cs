/*
 * Extends the message dialog with an outlet choice when the shown message allows it. The outlet
 * button is added to the dialog's container only for an ApplicationMessage with ShowOutlets and a
 * non-empty backend outlet list. Pressing it hands this fragment to FeedbackSearchActivity through
 * a static field and opens that screen. A chosen outlet comes back through SetSelectedOutlet,
 * which stores it and refreshes the button's caption. GetSelectedOutletId reports the outlet, or
 * -1 while none is chosen.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;
using Frontend.Fragments;
using Modules.Feedback;

namespace Frontend.Activities.Common
{
    /// <summary>
    /// Feedback dialog: the stars and the comment of the message dialog and, where the message lets
    /// the client pick it, the outlet, picked on FeedbackSearchActivity.
    /// </summary>
    public class FeedbackMainFragment : MessageDialogFragment, IMessageWithStarsAndTextField
    {
        /// <summary>
        /// Null until an outlet is set; the button then shows the placeholder text.
        /// </summary>
        private Outlet _selectedOutlet;
        /// <summary>
        /// Stays null when the dialog shows no outlet choice, and ShowSelectedOutlet then does
        /// nothing.
        /// </summary>
        private Button _outletButton;

        public static new FeedbackMainFragment NewInstance(long messageId)
        {
            // Hides the base NewInstance, so the factory builds this subclass for the given
            // message id.
            return NewInstance<FeedbackMainFragment>(messageId);
        }

        public override void OnCreateDialogView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateDialogView(inflater, container, savedInstanceState);
            var message = ShownMessage as ApplicationMessage;
            if (message == null || !message.ShowOutlets || LpBackend.Instance.Outlets == null || LpBackend.Instance.Outlets.Count == 0)
            {
                return;
            }
            _outletButton = (Button)LayoutInflater.From(container.Context).Inflate(Resource.Layout.feedback_main_fragment, container, false);
            ShowSelectedOutlet();
            _outletButton.Click += (sender, args) =>
            {
                // The static field is how the search screen reaches this dialog instance, so it
                // must be set before the activity starts.
                FeedbackSearchActivity.FeedbackMainFragment = this;
                StartActivity(new Intent(Activity, typeof(FeedbackSearchActivity)));
            };
            container.AddView(_outletButton);
        }

        /// <summary>
        /// The outlet search this dialog opened covers it without closing it.
        /// </summary>
        protected override bool CoveredByItsOwnScreen => LpFrontend.Context is FeedbackSearchActivity;

        public int GetSelectedOutletId()
        {
            // -1 stands for "no outlet chosen".
            return _selectedOutlet == null ? -1 : _selectedOutlet.Id;
        }

        public void SetSelectedOutlet(Outlet outlet)
        {
            _selectedOutlet = outlet;
            ShowSelectedOutlet();
        }

        private void ShowSelectedOutlet()
        {
            if (_outletButton != null)
            {
                _outletButton.Text = _selectedOutlet == null ? I18N.FEEDBACK_OUTLET_PLACEHOLDER : _selectedOutlet.Name;
            }
        }
    }
}
