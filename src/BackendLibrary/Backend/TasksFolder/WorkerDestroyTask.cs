namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Queued by Worker.Stop; taking it from the queue ends the worker, it never runs.
    /// </summary>
    public class WorkerDestroyTask : Task
    {
        public WorkerDestroyTask() : base("WorkerDestroyTask")
        {
        }

        public override void ExecuteTask()
        {
        }
    }
}
