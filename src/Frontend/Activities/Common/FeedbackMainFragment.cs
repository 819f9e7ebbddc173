using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Utils.i18n;
using Modules.Feedback;

namespace Frontend.Activities.Common
{
    /// <summary>
    /// Feedback form: the outlet (picked on FeedbackSearchActivity), a star rating and a comment,
    /// sent with the Send button.
    /// </summary>
    public class FeedbackMainFragment : Android.Support.V4.App.Fragment
    {
        private Outlet _selectedOutlet;
        private Button _outletButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.feedback_main_fragment, container, false);

            _outletButton = view.FindViewById<Button>(Resource.Id.feedback_outlet_button);
            var rating = view.FindViewById<RatingBar>(Resource.Id.feedback_rating);
            var comment = view.FindViewById<EditText>(Resource.Id.feedback_text_input);
            var sendButton = view.FindViewById<Button>(Resource.Id.button_send);

            comment.Hint = I18N.YOU_CAN_LEAVE_COMMENT_HERE;
            sendButton.Text = I18N.DONE;
            ShowSelectedOutlet();

            _outletButton.Click += (sender, args) =>
            {
                FeedbackSearchActivity.FeedbackMainFragment = this;
                StartActivity(new Intent(Activity, typeof(FeedbackSearchActivity)));
            };

            sendButton.Click += (sender, args) =>
            {
                LpBackend.Instance.OnClickedDoneButtonOnFeedbackScreen(comment.Text, (int)rating.Rating,
                    salesOutletId: _selectedOutlet == null ? -1 : _selectedOutlet.Id);
            };

            return view;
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
                _outletButton.Text = _selectedOutlet == null ? I18N.FEEDBACK_SEARCH_PLACEHOLDER : _selectedOutlet.Name;
            }
        }
    }
}
