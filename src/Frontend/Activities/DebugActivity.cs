/*
 * Debug screen for clearing the cache, syncing, sending logs, and changing the server URL and
 * partner id. On creation it preselects the radio button that matches the current server, and each
 * radio button only copies its server URL into the text field. Changes are sent to the backend
 * only through ApplyConfigChanges, which runs on the apply button or on the keyboard's Done action
 * in either input field.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using BackendLibrary;
using Android.Content.PM;
using Android.Views.InputMethods;
using BackendLibrary.Backend.ModelFolder;
using Android.Views;

namespace Frontend.Activities
{
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class DebugActivity : BaseActivity
	{
        private EditText _serverUrlTextView;
	    private EditText _partnerIdInput;


	    protected override void OnCreate(Bundle bundle)
	    {
	        base.OnCreate(bundle);
	        SetContentView(Resource.Layout.debug);

	        FindViewById<Button>(Resource.Id.clear_cache_butt).Click += delegate { LpBackend.Instance.OnClickedClearCacheOnDebugScreen(); };
	        FindViewById<Button>(Resource.Id.do_sync_butt).Click += delegate { LpBackend.Instance.OnClickedDoSyncOnDebugScreen(); };
	        FindViewById<Button>(Resource.Id.send_logs_butt).Click += delegate { LpBackend.Instance.OnClickedSendLogsOnDebugScreen(); };
	        // The advertising-id button does no request and only shows a short toast.
	        FindViewById<Button>(Resource.Id.request_for_advertising_id_button).Click += delegate
	        {
	            Toast.MakeText(this, "Function unavailable", ToastLength.Short).Show();
	        };

            _partnerIdInput = FindViewById<EditText>(Resource.Id.debug_partner_id_input);
            _partnerIdInput.Text = LpBackend.Instance.PartnerId.ToString();

	        _serverUrlTextView = FindViewById<EditText>(Resource.Id.server_url_etxt);
	        // Pressing Done on the keyboard in the partner id field applies both the partner id
	        // and the URL text together.
	        _partnerIdInput.EditorAction += (sender, e) =>
	        {
	            if(e.ActionId == ImeAction.Done)
	            {
	                ApplyConfigChanges();
	            }
	        };
	        // The server is resolved from the stored URL. If the URL matches none of the five
	        // known servers, nothing is checked, because the group is cleared first.
	        Server currentServer = Server.GetServerByUrl(LpBackend.Instance.ServerUrl);
	        _serverUrlTextView.Text = LpBackend.Instance.ServerUrl;
	        _serverUrlTextView.EditorAction += (sender, e) =>
	        {
	            if (e.ActionId == ImeAction.Done)
	            {
	                ApplyConfigChanges();
	            }
	        };
	        _serverUrlTextView.SetOnKeyListener(new ServerUrlKeyListener());

            // Check current radio value
            FindViewById<RadioGroup>(Resource.Id.server_url_radiogroup).ClearCheck();
            if (currentServer == Server.RELEASE_SERVER) FindViewById<RadioGroup>(Resource.Id.server_url_radiogroup).Check(Resource.Id.server_url_production);
            else if (currentServer == Server.TEST_SERVER) FindViewById<RadioGroup>(Resource.Id.server_url_radiogroup).Check(Resource.Id.server_url_testing);
            else if (currentServer == Server.ALPHA_TEST_SERVER) FindViewById<RadioGroup>(Resource.Id.server_url_radiogroup).Check(Resource.Id.server_url_autotest);
            else if (currentServer == Server.AUTOTEST_SERVER) FindViewById<RadioGroup>(Resource.Id.server_url_radiogroup).Check(Resource.Id.server_url_autotest2);
            else if (currentServer == Server.DEVELOPMENT_SERVER) FindViewById<RadioGroup>(Resource.Id.server_url_radiogroup).Check(Resource.Id.server_url_local);


	        // Clicking a radio button only fills in the URL field; nothing changes until
	        // ApplyConfigChanges runs.
	        FindViewById<RadioButton>(Resource.Id.server_url_production).Click += delegate {
	            _serverUrlTextView.Text = Server.RELEASE_SERVER.UrlGet;
	        };
	        FindViewById<RadioButton>(Resource.Id.server_url_testing).Click += delegate {
	            _serverUrlTextView.Text = Server.TEST_SERVER.UrlGet;
	        };
	        FindViewById<RadioButton>(Resource.Id.server_url_autotest).Click += delegate {
	            _serverUrlTextView.Text = Server.ALPHA_TEST_SERVER.UrlGet;
	        };
	        FindViewById<RadioButton>(Resource.Id.server_url_autotest2).Click += delegate {
	            _serverUrlTextView.Text = Server.AUTOTEST_SERVER.UrlGet;
	        };
	        FindViewById<RadioButton>(Resource.Id.server_url_local).Click += delegate {
	            _serverUrlTextView.Text = Server.DEVELOPMENT_SERVER.UrlGet;
	        };
	        FindViewById<Button>(Resource.Id.change_persistence_fields_butt).Click += delegate {  ApplyConfigChanges();  };
	    }

	    /// <summary>
	    /// An unparsable partner id, such as empty text or "12a", shows a toast and returns, so the
	    /// URL is not applied either. Otherwise the raw URL text is passed to the backend together
	    /// with the parsed id.
	    /// </summary>
	    private void ApplyConfigChanges()
	    {
	        int partnerId;
	        if (!int.TryParse(_partnerIdInput.Text, out partnerId))
	        {
	            Toast.MakeText(this, "Invalid partner id", ToastLength.Short).Show();
	            return;
	        }
	        LpBackend.Instance.OnClickedChangePersistenceFieldsOnDebugScreen(_serverUrlTextView.Text, partnerId);
	    }
	}

    /// <summary>
    /// Returns false for every key, so the key event is never consumed and the field's default key
    /// handling goes on.
    /// </summary>
    public class ServerUrlKeyListener : Java.Lang.Object, View.IOnKeyListener
    {
        public bool OnKey(View v, [GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            return false;
        }
    }
}
