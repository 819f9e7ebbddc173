/*
 * Blocks the worker thread running it for the given milliseconds, which delays every later task
 * queued on that same worker.
 */
using System.Threading;
using BackendLibrary.Backend.TasksFolder;

namespace BackendLibrary.Backend.EngineFolder.Tasks
{
    public class SleepTask : Task
    {
        private readonly int _sleepTime;

        public SleepTask(int sleepTime) : base("SleepTask in " + sleepTime, false)
        {
            _sleepTime = sleepTime;
        }

        public override void ExecuteTask()
        {
            Thread.Sleep(_sleepTime);
        }
    }
}
