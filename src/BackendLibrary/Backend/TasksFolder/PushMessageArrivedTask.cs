using System;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.CacheFolder;
using BackendLibrary.LogFolder;
using TorriDor.ModelFolder.Internal;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// A push message tells that the server has news for the client: once the engine has loaded,
    /// a sync fetches it and the kept message is dropped. Before that the message stays kept and is
    /// replayed at the end of loading.
    /// </summary>
    public class PushMessageArrivedTask : Task
    {
        private readonly LpPushMessage _message;

        public PushMessageArrivedTask(LpPushMessage message) : base("PushMessageArrivedTask")
        {
            _message = message;
        }

        public override void ExecuteTask()
        {
            DoActions().Wait();
        }

        public System.Threading.Tasks.Task DoActions()
        {
            try
            {
                if (Engine.Instance == null || !Engine.IsRunning() || Engine.IsInitialLoading())
                {
                    return System.Threading.Tasks.Task.CompletedTask;
                }
                _message.PreparingToSend = true;
                Engine.ScheduleSyncImmediately();
                PushCache.Remove(_message);
                _message.PreparingToSend = false;
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("Cannot process push message", e);
            }
            return System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
