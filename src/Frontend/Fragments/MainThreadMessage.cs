using Android.OS;
using BackendLibrary.Backend.Utils.Messages;

namespace Frontend.Fragments
{
	/// <summary>
	/// The message center may ask for a dialog from a worker thread: the dialog is shown from the
	/// main thread.
	/// </summary>
	public class MainThreadMessage : IPlainMessage
	{
		private readonly IMessage _dialog;

		public MainThreadMessage(IMessage dialog)
		{
			_dialog = dialog;
		}

		public void ShowMessage()
		{
			new Handler(Looper.MainLooper).Post(_dialog.ShowMessage);
		}
	}
}
