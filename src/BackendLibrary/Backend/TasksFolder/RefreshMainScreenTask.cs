namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Redraws the main screen after the queued work before it (e.g. a card opened or its state
    /// changed).
    /// </summary>
    public class RefreshMainScreenTask : Task
    {
        public RefreshMainScreenTask() : base("RefreshMainScreenTask")
        {
        }

        public override void ExecuteTask()
        {
            LpBackend.Instance.Frontend.UpdateMainScreen(true);
        }
    }
}
