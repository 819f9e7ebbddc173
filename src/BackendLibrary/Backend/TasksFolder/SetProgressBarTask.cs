/*
 * Queues an update of the loading-screen progress bar to a fixed percent given at construction.
 */
using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.TasksFolder
{
	internal class SetProgressBarTask : Task
	{
		// ================================================================================================
		// ====================================================================================== Fields
		// ================================================================================================

		private readonly int _percent;

		
		
		// ================================================================================================
		// ====================================================================================== Init
		// ================================================================================================

		public SetProgressBarTask(int percent) : base($"SetProgressBarTask to {percent}", false) {
			// The percent is also part of the task name, for example "SetProgressBarTask to 40".
			_percent = percent;
		}

		
		
		// ================================================================================================
		// ====================================================================================== Methods
		// ================================================================================================
		
		public override void ExecuteTask() {
			// The value is passed through unchanged, with no clamping to 0–100 here.
			LpBackend.Instance.Frontend.SetLoadingScreenProgressBarValue(_percent);
		}
	}
}
