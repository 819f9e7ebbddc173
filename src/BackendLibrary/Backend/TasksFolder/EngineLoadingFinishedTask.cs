using System.Collections.Generic; 
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.CacheFolder;
using TorriDor.ModelFolder.Internal;
using Task = BackendLibrary.Backend.TasksFolder.Task;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Runs once loading completes. It notifies the UI, schedules background image and analytics
    /// work and the sending of kept logs (a crash of the last run among them), and replays queued
    /// push messages.
    /// </summary>
    public class EngineLoadingFinishedTask : Task
    {
        public EngineLoadingFinishedTask()
            : base("EngineLoadingFinishedTask", isNecessaryTask: true)
        {
        }

        public override void ExecuteTask()
        {
            Engine.Instance.OnLoadingCompleted();
            LpBackend.Instance.OnPartnerInfoChanged();
            Engine.ScheduleDownloadMissingHighPriorityImagesInBackground();
            Engine.ScheduleTaskImmediately(new SendAnalyticsTask());
            Engine.ScheduleTask(new SendLogsTask(false));

            List<LpPushMessage> queueMessages = PushCache.LoadAll();
            if (queueMessages != null)
            {
                foreach (LpPushMessage message in queueMessages)
                {
                    // Messages already preparing to send are skipped, so they are not processed
                    // twice.
                    if (!message.PreparingToSend)
                        Engine.ScheduleTaskImmediately(new PushMessageArrivedTask(message));
                }
            }
        }
    }
}
