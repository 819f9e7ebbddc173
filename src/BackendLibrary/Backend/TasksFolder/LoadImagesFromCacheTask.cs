using BackendLibrary.CacheFolder;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Reads one image from the image cache into memory and shows it.
    /// </summary>
    public class LoadImagesFromCacheTask : AbstractLoadImageTask
    {
        private readonly LPImage _image;

        public LoadImagesFromCacheTask(LPImage image) : base("LoadImagesFromCacheTask for image " + image)
        {
            _image = image;
        }

        public override void ExecuteTask()
        {
            if (ImagesCache.LoadImage(_image))
            {
                ActionAfterImageLoaded(_image);
            }
        }
    }
}
