using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Location;
using BackendLibrary.Backend.TasksFolder;
using System.Threading.Tasks;
namespace Utils
{
    /// <summary>
    /// Класс, обрабатывающий геофенсинг данные
    /// </summary>
    [Service]
    public class GeofenceTransitionsIntentService : IntentService
    {
        /// <summary>
        /// Метод обработки intent. Если есть данные вызывает метод DoGeofenceActions()
        /// в задачи обработки геофенсинга данных.
        /// </summary>
        protected override void OnHandleIntent(Intent intent)
        {
            // Nothing here reports failure. On error the method returns and no zone actions run.
            var geofencingEvent = GeofencingEvent.FromIntent(intent);

            if (geofencingEvent.HasError)
            {
                GeofenceStatusCodes.GetStatusCodeString(geofencingEvent.ErrorCode);
                return;
            }

            // Get the transition type.
            var geofenceTransition = geofencingEvent.GeofenceTransition;

            // Test that the reported transition was of interest.
            if (geofenceTransition == Geofence.GeofenceTransitionEnter)
            {

                // Only entry transitions act. Exit and dwell events are dropped. Several zones can
                // trigger in one event.
                var triggeringZones = geofencingEvent.TriggeringGeofences.ToList();
                
                foreach (var geofence in triggeringZones)
                {
                    // The task is built outside the lambda, so each Task captures its own zone's
                    // request id rather than the loop variable.
                    var task = new GeofenceTriggeredTask(geofence.RequestId);

                    // Each zone's actions run on a separate task. One slow zone does not hold up
                    // the others, and the method returns without waiting for them.
                    new System.Threading.Tasks.Task(() =>
                    {
                        task.DoGeofenceActions();
                    }).Start();

                }
            }     
        }
    }
}
