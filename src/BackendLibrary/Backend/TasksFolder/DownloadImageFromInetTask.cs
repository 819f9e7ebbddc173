/*
 * Downloads a single image through the base-class helper and then runs a success action. The
 * action is either one supplied by the caller or a default that performs the base-class post-load
 * handling, and the default does so only when the image reports itself as loaded.
 */
using System;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.UtilsFolder;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.LogFolder;
using Connectivity.Plugin;

namespace BackendLibrary.Backend.TasksFolder
{
    public class DownloadImageFromInetTask : AbstractLoadImageTask
    {
        private readonly LPImage _image;
        private readonly bool _keepInRam;
        private readonly Action _successContinuationAction;
        /// <summary>
        /// The task name includes the image's string form, and keepInRAM is forwarded to the
        /// download.
        /// </summary>
        public DownloadImageFromInetTask(LPImage image, bool keepInRAM=false, Action successContinuationAction=null)
            : base("DownloadImageFromInetTask for image " + image)
        {
            _image = image;
            _keepInRam = keepInRAM;
            _successContinuationAction = successContinuationAction;
            // With no caller action, the task falls back to ContinuationAction. The field is
            // therefore never null when ExecuteTask runs.
            if (successContinuationAction == null)
            {
                _successContinuationAction = ContinuationAction;
            }
        }

        public override void ExecuteTask()
        {
            DownloadImageFromInet(_image, _keepInRam);
            // Runs only after DownloadImageFromInet returns normally. If the download throws, the
            // success action is skipped.
            _successContinuationAction();
        }

        public void ContinuationAction()
        {
            // A download that returns without the image being loaded skips ActionAfterImageLoaded
            // without raising an error.
            if (_image.IsLoaded())
            {
                ActionAfterImageLoaded(_image);
            }
        }
    }
}
