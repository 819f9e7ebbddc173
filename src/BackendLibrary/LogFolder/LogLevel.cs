/*
 * Log severities, where a larger number means more severe; Error is 4.
 */
namespace BackendLibrary.LogFolder
{
	public enum LogLevel
	{
		Error = 4,
		Warn = 3,
		Info = 2,
		Debug = 1
	}
}
