/*
 * Handles incoming GCM push messages by reading the message fields from the data bundle and
 * routing them to the backend. Each missing key gets a default value. A message without a "type"
 * key shows a local notification and goes to the plain-message handler. A message with a type goes
 * to the detailed handler and shows no notification here. CreateNotification builds the
 * notification: its style depends on the image and the API level, its tap target depends on
 * whether the engine is running, and its id is random.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Gms.Gcm;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Util;
using BackendLibrary;
using Frontend;
using System;
using LpAndroid.Frontend.Helpers;
using Frontend.Activities;

namespace LpAndroid.Frontend.Helpers
{
    /// <summary>
    /// The service is not exported, and the filter lets it receive the GCM RECEIVE broadcast.
    /// </summary>
    [Service(Exported = false), IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" })]
	public class GcmIntentListenerService : GcmListenerService
	{
		public const string MESSAGE = "message";
		public const string TYPE = "type";
		public const string PUSH_ID = "push-id";
		public const string TTL = "ttl";
		public const string CARD_ID = "card-id";
		public const string IMG = "img";

		public override void OnMessageReceived(string from, Bundle data) 
		{
			Log.Debug("[IPL]GcmIntentListenerService", "Message received");
			if (data == null)
				return;
			string message;
			// A non-numeric value under push-id, ttl or card-id makes the Convert calls below
			// throw a FormatException before any routing happens.
			message = data.ContainsKey(MESSAGE) ? data.Get(MESSAGE).ToString(): "";
			string type = data.ContainsKey(TYPE) ? data.Get(TYPE).ToString() : null;
			long pushId = data.ContainsKey(PUSH_ID) ? Convert.ToInt64(data.Get(PUSH_ID).ToString()) : 0;
			long ttl = data.ContainsKey(TTL) ? Convert.ToInt64(data.Get(TTL).ToString()) : 0;
			int cardId = data.ContainsKey(CARD_ID) ? Convert.ToInt32(data.Get(CARD_ID).ToString()) : 0;
			string img = data.ContainsKey(IMG) ? data.Get(IMG).ToString() : "";
			// A notification is only built here for plain messages, and only with the text, so the
			// image branch of CreateNotification is not reached from this path.
			if (type == null) 
			{
				CreateNotification (message);
				BackendLibrary.LpBackendUtils.OnPushMessageArrived(message);
			}
			else 
			{
				BackendLibrary.LpBackendUtils.OnDetailedPushMessageArrived(message, type, pushId, ttl, cardId, img);
			}
			// This runs after either branch, but only when the engine is running and the
			// application is currently in the foreground.
			if (BackendLibrary.LpBackend.IsEngineRunning () && global::Frontend.LpFrontend.ActivityLifeCycleListener.ApplicationShowing)
				BackendLibrary.LpBackend.Instance.PushMessageReceivedWhileAppOpened (message);
		}

		/// <summary>
		/// Creates the notification.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="image">Image data.</param>
		public static void CreateNotification(string message, long pushId = 0, long ttl = 0, int cardId = 0, byte[] image = null)
		{
            // Tapping the notification starts the app from StartApplication when the engine is not
            // running, and otherwise returns to MainScreenActivity.
            Type restart = (BackendLibrary.LpBackend.IsEngineRunning () == false) ? typeof (StartApplication) : typeof(MainScreenActivity);
            var notificationBuilder = new NotificationCompat.Builder(Application.Context)
				.SetContentTitle(global::Frontend.LpPlatformConfiguration.ApplicationName)
				.SetContentText (message)
				.SetAutoCancel (true);

            notificationBuilder.SetDefaults (
				(int) NotificationDefaults.Sound);
            
			// The big-picture style needs both image bytes and API 21 or higher. Every other case
			// falls back to expandable text.
			if (image != null && (int)Android.OS.Build.VERSION.SdkInt >= 21)
			{
				NotificationCompat.BigPictureStyle bigPictureStyle = new NotificationCompat.BigPictureStyle ();
				bigPictureStyle.BigPicture (BitmapFactory.DecodeByteArray(image, 0, image.Length));
				bigPictureStyle.SetSummaryText (message);
				notificationBuilder.SetStyle (bigPictureStyle);
			} 
			else 
			{
				NotificationCompat.BigTextStyle bigTextStyle = new NotificationCompat.BigTextStyle ();
				bigTextStyle.BigText (message);
				notificationBuilder.SetStyle (bigTextStyle);
			}
			// A value greater than 20 means API 21 or higher, the same threshold as above.
			if ((int)Android.OS.Build.VERSION.SdkInt > 20)
			{
				notificationBuilder.SetLargeIcon(BitmapFactory.DecodeResource(Android.App.Application.Context.Resources, Resource.Drawable.pushnotification) );
				notificationBuilder.SetSmallIcon(Resource.Drawable.reseg_icon);
				notificationBuilder.SetColor (ContextCompat.GetColor (Application.Context, Resource.Color.main_color));
			} 
			else 
			{
				notificationBuilder.SetSmallIcon(Resource.Drawable.pushnotification);
			}

			var resultIntent = new Intent (Android.App.Application.Context, restart);
			resultIntent.AddFlags (ActivityFlags.NewTask);
			resultIntent.AddFlags (ActivityFlags.ClearTop);
			var stackBuilder = Android.Support.V4.App.TaskStackBuilder.Create (Android.App.Application.Context);
			// This builds the back stack from the manifest parents of the target activity, so Back
			// from it does not simply exit.
			stackBuilder.AddParentStack (Java.Lang.Class.FromType (restart));
			stackBuilder.AddNextIntent (resultIntent);
			// The intents and the request code are the same each time, so with UpdateCurrent every
			// notification shares one PendingIntent.
			PendingIntent resultPendingIntent = stackBuilder.GetPendingIntent(0, (int)PendingIntentFlags.UpdateCurrent );
			notificationBuilder.SetContentIntent (resultPendingIntent);
			 
			var notificationManager = Android.App.Application.Context.GetSystemService("notification") as Android.App.NotificationManager;
			// Each id is random in the range 0 to Int32.MaxValue - 1, so new notifications
			// normally add to the shade instead of replacing earlier ones.
			int id = RandomMultiThread.GetRandomInt ();
			if (notificationManager == null)
                return;
				
			notificationManager.Notify(id, notificationBuilder.Build());
		}
	}
}
