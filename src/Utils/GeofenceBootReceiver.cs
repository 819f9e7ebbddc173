using Android.App;
using Android.Content;
using Android.Gms.Common;
using BackendLibrary.Backend;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.LogFolder;
using Frontend;

namespace Utils
{
    /// <summary>
    ///  Класс, обрабатывающий загрузку android устройства.
    /// </summary>
    [BroadcastReceiver]
    [IntentFilter(new[] { Intent.ActionBootCompleted })]
    public class GeofenceBootReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Событие загрузки android устройства.
        /// Вызывается каждый раз,когда загружается android устройство.
        /// Обновляет зоны геофенсинга.
        /// </summary>
        /// <param name="context">контекст</param>
        /// <param name="intent">Не используется.</param>
        public override void OnReceive(Context context, Intent intent)
        {
            // Geofences registered with Play Services are removed when the device restarts, so
            // zones are registered again here. Without Play Services there is nothing to register
            // with, so only a warning is logged.
            if (GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(context) == ConnectionResult.Success)
            {
                LpApplication.UpdateGeofenceZonesAndInitGeofencing();
            }
            else
            {
                LpLogger.LOG_W("Can't init or update geofence zones, because Google Play Services are not available.");
            }
        }
    }


}
