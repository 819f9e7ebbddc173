using System.Threading;

namespace Frontend.Helpers
{
    /// <summary>
    /// One image load into one ImageView of a recycled row; cancelled when the row is rebound to
    /// another element before the load ends.
    /// </summary>
    public class BitmapLoaderTask
    {
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        public BitmapLoaderTask(int taskKey, string uniqueKey)
        {
            TaskKey = taskKey;
            UniqueKey = uniqueKey;
        }

        public int TaskKey { get; private set; }

        public string UniqueKey { get; private set; }

        public CancellationToken Token
        {
            get { return _cancellationTokenSource.Token; }
        }

        public bool IsCancelled
        {
            get { return _cancellationTokenSource.IsCancellationRequested; }
        }

        public void Cancel()
        {
            _cancellationTokenSource.Cancel();
        }
    }
}
