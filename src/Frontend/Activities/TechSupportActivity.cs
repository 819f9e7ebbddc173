/*
 * Shows the support contact options: a call button and a write-e-mail button that hand the work to
 * the backend, and a send-error-logs button shown only when the backend reports there is something
 * to send.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Utils.i18n;

namespace Frontend.Activities
{
	/// <summary>
	/// Ways to reach the support: call, write an e-mail, and send the error logs by e-mail when
	/// there are errors to send.
	/// </summary>
	[Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class TechSupportActivity : BaseActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.activity_tech_support);
			SupportActionBar.Title = I18N.TECHSUPPORT;
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			FindViewById<TextView>(Resource.Id.instruction_text).Text = I18N.CALL_TO_TECHSUPPORT_HINT;

			var callButton = FindViewById<Button>(Resource.Id.call_tech_support);
			callButton.Text = I18N.CALL_TO_TECHSUPPORT;
			callButton.Click += (sender, args) => LpBackend.Instance.MakeCallToTechsupport();

			var writeButton = FindViewById<Button>(Resource.Id.write_to_support_button);
			writeButton.Text = I18N.WRITE_TO_TECHSUPPORT;
			writeButton.Click += (sender, args) => LpBackend.Instance.WriteEmailToSupport();

			var sendLogsButton = FindViewById<Button>(Resource.Id.send_logs_button);
			sendLogsButton.Text = I18N.SEND_ERROR_LOGS;
			// Checked once on create; the visibility is not refreshed while the screen stays open.
			sendLogsButton.Visibility = LpBackend.Instance.NeedToShowSendLogsViaEmailButton() ? ViewStates.Visible : ViewStates.Gone;
			sendLogsButton.Click += (sender, args) => LpBackend.Instance.SendErrorLogsViaEmail();
		}

		public override ApplicationScreenType GetCurrentScreenType()
		{
			return ApplicationScreenType.TechsupportScreen;
		}
	}
}
