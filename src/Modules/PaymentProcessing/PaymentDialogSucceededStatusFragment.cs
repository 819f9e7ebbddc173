/*
 * Shows a full-screen, non-cancelable result dialog after a payment. NewInstance stores the
 * message and a success flag in the arguments bundle. OnCreateView reads them back to pick an icon
 * glyph, fill the message text and wire a single Done button. On success the button asks the
 * backend's frontend to show the main screen before dismissing, and on failure it just dismisses.
 * Because the values live in Arguments, they survive the fragment being recreated.
 */
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Frontend.Customviews;
using BackendLibrary.Utils.i18n;
using BackendLibrary;
using Frontend.Helpers;
using Utils;
using FragmentManager = Android.Support.V4.App.FragmentManager;

namespace Modules.PaymentProcessing
{
	public class PaymentDialogSucceededStatusFragment : SafeDialogFragment
	{
		public static PaymentDialogSucceededStatusFragment NewInstance (string message, bool success)
		{
			var instance = new PaymentDialogSucceededStatusFragment ();

			var args = new Bundle ();
			args.PutString ("MESSAGE_TEXT", message);
			args.PutBoolean ("IS_SUCCEEDED", success);

			instance.Arguments = args;
			// Back presses and outside touches do not close the dialog, so the Done button is the
			// way out.
			instance.Cancelable = false;

			return instance;
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			// NoFrame combined with a no-title theme draws the dialog without a window frame or
			// title bar.
			SetStyle ((int) Android.App.DialogFragmentStyle.NoFrame, Android.Resource.Style.ThemeBlackNoTitleBar);
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var layout = (ViewGroup)inflater.Inflate (Resource.Layout.dialolg_posttransaction_result, null);
			NavigationButtonsView buttonsView = layout.FindViewById<NavigationButtonsView> (Resource.Id.nav_buttons_view);

			TextView somethingWrongPictureView = layout.FindViewById<TextView> (Resource.Id.something_wrong_image);
			TextView tvMessage = layout.FindViewById<TextView> (Resource.Id.tvMessage);
			TextView paymentInfoMessageView = layout.FindViewById<TextView> (Resource.Id.tvLastItemContent);

			var typeface = FontsLoader.LoadTypeface (Activity, "icon_fonts.ttf");
			somethingWrongPictureView.SetTypeface (typeface, TypefaceStyle.Normal);
			// A missing flag defaults to true, which selects the first glyph, drawn with the icon
			// font set just above.
			somethingWrongPictureView.Text = (Arguments.GetBoolean ("IS_SUCCEEDED", true)) ? "2" : "3";

			buttonsView.SetOneLongAccentButton (I18N.DONE, delegate
			{
				// This uses the same default as the glyph choice, so the button's behaviour
				// matches the icon shown.
				if (Arguments.GetBoolean ("IS_SUCCEEDED", true))
					LpBackend.Instance.Frontend.ShowMainScreen ();

				Dismiss ();
			});

			// The message goes into the last-item content view.
			paymentInfoMessageView.Text = Arguments.GetString ("MESSAGE_TEXT");

			return layout;
		}
	}
}
