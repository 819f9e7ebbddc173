using System;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.CacheFolder;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Loads the images the first screen shows (from the cache or the image server) before the
    /// loading screen is left, then runs the continuation.
    /// </summary>
    public class LoadImagesOnLoadingScreenTask : AbstractLoadImageTask
    {
        private readonly Action _continuationAction;

        public LoadImagesOnLoadingScreenTask(bool isNecessaryTask, Action continuationAction)
            : base("LoadImagesOnLoadingScreenTask", isNecessaryTask)
        {
            _continuationAction = continuationAction;
        }

        public override void ExecuteTask()
        {
            foreach (var image in Engine.GetMainScreenImages())
            {
                try
                {
                    if (!ImagesCache.LoadImage(image) && !string.IsNullOrEmpty(image.ImageUrl))
                    {
                        DownloadImageFromInet(image, false);
                    }
                }
                catch (Exception e)
                {
                    LpLogger.LOG_W("Cannot load image on loading screen: " + image, e);
                }
            }
            if (_continuationAction != null)
            {
                _continuationAction();
            }
        }
    }
}
