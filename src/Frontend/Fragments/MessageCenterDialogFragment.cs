using Android.OS;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.Utils.Messages;
using Frontend.Helpers;

namespace Frontend.Fragments
{
	/// <summary>
	/// Dialog of a message of the message center, answered once: by a button or by cancelling.
	/// Closed without an answer (its screen went away), the message stays in the queue and shows
	/// again on the screen in front.
	/// </summary>
	public abstract class MessageCenterDialogFragment : BaseDialogFragment
	{
		private bool _answered;

		/// <summary>
		/// The message shown; null until the view is made, or when the message is gone.
		/// </summary>
		protected abstract Message ShownMessage { get; }

		protected static T NewInstance<T>(long messageId) where T : MessageCenterDialogFragment, new()
		{
			var fragment = new T();
			var args = new Bundle();
			args.PutLong(Consts.MessageId, messageId);
			fragment.Arguments = args;
			return fragment;
		}

		/// <summary>
		/// The dialog closes before the button's action runs, so the action may open the next
		/// dialog; the answers stay readable from the views.
		/// </summary>
		protected void Answer(System.Action buttonAction)
		{
			if (_answered)
			{
				return;
			}
			_answered = true;
			Dismiss();
			buttonAction();
		}

		public override void OnCancel(Android.Content.IDialogInterface dialog)
		{
			base.OnCancel(dialog);
			if (ShownMessage != null)
			{
				Answer(ShownMessage.CancelButtonClicked);
			}
		}

		public override void OnDismiss(Android.Content.IDialogInterface dialog)
		{
			base.OnDismiss(dialog);
			if (_answered)
			{
				return;
			}
			_answered = true;
			var messageCenter = Engine.Instance.MessageCenter;
			messageCenter.IsMessageShowing = false;
			messageCenter.TryToShowNextMessage();
		}

		/// <summary>
		/// Covered by another screen of the app before it was answered (the loading screen gives way
		/// to the main screen), the dialog closes, so the message shows again on the screen in front.
		/// </summary>
		public override void OnStop()
		{
			base.OnStop();
			if (!_answered && LpFrontend.Context != Activity && !CoveredByItsOwnScreen)
			{
				Dismiss();
			}
		}

		/// <summary>
		/// True while a screen that this dialog opened itself covers it; the dialog then stays.
		/// </summary>
		protected virtual bool CoveredByItsOwnScreen => false;

		public void ShowMessage()
		{
			new Handler(Looper.MainLooper).Post(ShowFragment);
		}
	}
}
