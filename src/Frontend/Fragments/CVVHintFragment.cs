/*
 * Dialog that shows the text of a backend message, looked up by the id stored in its arguments,
 * with an OK button that reports the click to the message and then closes. ShowMessage opens it
 * through the base class.
 */
using Android.Content;
using Android.Graphics;

using Android.OS;
using Android.Views;
using Android.Widget;

using BackendLibrary;
using BackendLibrary.Backend.Utils.Messages;

namespace Frontend.Fragments
{
	public class CVVHintFragment : BaseDialogFragment, IPlainMessage, IMessage
	{
		public static CVVHintFragment NewInstance(int dialogId, long messageId)
		{
            CVVHintFragment fragment = new CVVHintFragment();

            Bundle args = new Bundle();

            args.PutLong("MESSAGE_ID", messageId);

            fragment.Arguments = args;

            return fragment;
        }

		public override void OnCreateDialogView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            SetTitle(null);

            View infoView = LayoutInflater.From(container.Context).Inflate(Resource.Layout.CvvHintView, container, false);

            var messageView = infoView.FindViewById<TextView>(Resource.Id.messageView);

            // When no message has this id, the text stays as laid out and no positive button is
            // set.
            BackendLibrary.Backend.Utils.Messages.Message message = LpBackend.Instance.GetMessageById(Arguments.GetLong("MESSAGE_ID"));

            if (message != null)
		    {
                messageView.Text = message.Text;

                // The message is told of the click first, then the dialog closes.
                SetPositiveButton(message.PositiveButtonText, (sender, args) =>
                {
                    message.OkButtonClicked();
                    Dismiss();
                });
		    }

            container.AddView(infoView);
        }

		public void ShowMessage()
		{
            ShowFragment();
        }
    }
}
