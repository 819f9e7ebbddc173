using System.Collections.Generic;
using System.Threading;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.EngineFolder
{
    public class TaskDispatcher
    {
        public enum State
        {
            Started,
            Stopped,
            Paused
        }

        private static TaskDispatcher _instance;

        private readonly Worker _mainBackgroundWorker;
        private readonly Worker _cacheBackgroundWorker;
        private readonly Worker _imagesBackgroundWorker;
        private readonly Worker _instantBackgroundWorker;
        public State CurrentState;

        public static TaskDispatcher Instance()
        {
            if (_instance == null)
            {
                LpLogger.LOG_D("Creating task dispatcher");
                _instance = new TaskDispatcher();
            }
            return _instance;
        }

        private TaskDispatcher()
        {
            _mainBackgroundWorker = new Worker(Worker.LpTaskType.Main);
            _cacheBackgroundWorker = new Worker(Worker.LpTaskType.Cache);
            _imagesBackgroundWorker = new Worker(Worker.LpTaskType.Images);
            _instantBackgroundWorker = new Worker(Worker.LpTaskType.Instant);
            CurrentState = State.Stopped;
        }

        public bool IsThreadAvailable()
        {
            try
            {
                var currentThreadName = Thread.CurrentThread.Name;
                var currentManagedThreadID = Thread.CurrentThread.ManagedThreadId;
                if (currentThreadName == _mainBackgroundWorker.Thread.Name)
                {
                    return currentManagedThreadID == _mainBackgroundWorker.Thread.ManagedThreadId;
                }
                if (currentThreadName == _cacheBackgroundWorker.Thread.Name)
                {
                    return currentManagedThreadID == _cacheBackgroundWorker.Thread.ManagedThreadId;
                }
                if (currentThreadName == _imagesBackgroundWorker.Thread.Name)
                {
                    return currentManagedThreadID == _imagesBackgroundWorker.Thread.ManagedThreadId;
                }
                if (currentThreadName == _instantBackgroundWorker.Thread.Name)
                {
                    return currentManagedThreadID == _instantBackgroundWorker.Thread.ManagedThreadId;
                }
            }
            catch
            {
                // If we have any exception, let's just assume,
                // that the thread in which we are running now - is available
            }

            // We have run this method from some third-party most likely
            return true;
        }

        public void Start()
        {
            if (CurrentState == State.Started)
            {
                LpLogger.LOG_W("TaskDispatcher is already working. Current state: " + CurrentState);
                return;
            }

            LpLogger.LOG_D("Starting workers");
            _mainBackgroundWorker.Start();
            _cacheBackgroundWorker.Start();
            _imagesBackgroundWorker.Start();
            _instantBackgroundWorker.Start();
            CurrentState = State.Started;
        }

        public void Stop()
        {
            if (CurrentState != State.Started)
            {
                LpLogger.LOG_W("TaskDispatcher is not working. Current state: " + CurrentState);
                return;
            }
            else
            {
                LpLogger.LOG_D("Stopping workers");
            }
            _mainBackgroundWorker.Stop();
            _cacheBackgroundWorker.Stop();
            _imagesBackgroundWorker.Stop();
            _instantBackgroundWorker.Stop();
            CurrentState = State.Stopped;
            _instance = null;
        }

        /// <summary>
        /// Send internet request
        /// </summary>
        /// <param name="task">LpTask</param>
        public void AddTask(Task task)
        {
            // background load image (cache and fast) has abnormal priority, everything else (also images on loading screen) is queued into main
            if (task is AbstractLoadImageTask && ! (task is LoadImagesOnLoadingScreenTask))
            {
                _imagesBackgroundWorker.AddTask(task);
            }
            else
            {
                _mainBackgroundWorker.AddTask(task);
            }
        }

        public void AddWithDuplicateCheck(Task task)
        {
            // background load image (cache and fast) has abnormal priority, everything else (also images on loading screen) is queued into main
            if (task is AbstractLoadImageTask && !(task is LoadImagesOnLoadingScreenTask))
            {
                _imagesBackgroundWorker.AddWithDuplicateCheck(task);
            }
            else
            {
                _mainBackgroundWorker.AddWithDuplicateCheck(task);
            }    
        }

        // All background images loading tasks strictly goes to the end of cache queue
        public void AddFastCacheTask(Task task)
        {
            _cacheBackgroundWorker.AddTask(task);
        }

        /// <summary>
        /// Add task in the begin of taskQueue.
        /// </summary>
        public void AddHighPriorityTask(Task task)
        {
            // log sending tasks are not queued with high priority
            if (task is SendLogsTask)
            {
                return;
            }

            // Background load image has special priority processing. It should be processed in images queue.
            if (task is AbstractLoadImageTask && !(task is LoadImagesOnLoadingScreenTask))
            {
                _imagesBackgroundWorker.AddHighPriorityTask(task);
            }
            // Sync tasks and geofences are noticeable by users, so they should be processed by main queue
            else if (task is SyncTask || task is SyncMenuTask || task is SendUserDataTask || task is SyncGeofencesTask || task is SyncGiftCertificatesTask)
            {
                _mainBackgroundWorker.AddHighPriorityTask(task);
            }
            else
            {
                _instantBackgroundWorker.AddHighPriorityTask(task);
            }
        }

        /// <summary>
        /// Send list of tasks in head of queue. 
        /// First element is the first in tasks queue.
        /// </summary>
        public void AddHighPriorityListOfTasks(List<Task> tasks)
        {
            var imageTasks = new List<Task>();
            var otherTasks = new List<Task>();
            foreach (var t in tasks)
            {
                // Background images tasks should be processed by separate worker
                if (t is AbstractLoadImageTask && !(t is LoadImagesOnLoadingScreenTask))
                {
                    imageTasks.Add(t);
                }
                else
                {
                    otherTasks.Add(t);
                }
            }
            _instantBackgroundWorker.AddHighPriorityListOfTasks(otherTasks);
            _imagesBackgroundWorker.AddHighPriorityListOfTasks(imageTasks);
        }

        public void CancelTasks()
        {
            LpLogger.LOG_D("Canceling all tasks");
            _mainBackgroundWorker.ClearTaskQueue();
            _cacheBackgroundWorker.ClearTaskQueue();
            _imagesBackgroundWorker.ClearTaskQueue();
            _instantBackgroundWorker.ClearTaskQueue();
        }

        /// <summary>
        /// Pause all workers
        /// </summary>
        public void Pause()
        {
            if (CurrentState != State.Started)
            {
                LpLogger.LOG_W("TaskDispatcher is not working. Current state: " + CurrentState);
                return;
            }
            else
            {
                LpLogger.LOG_D("Pausing workers");
            }
            _mainBackgroundWorker.Pause();
            _cacheBackgroundWorker.Pause();
            _imagesBackgroundWorker.Pause();
            _instantBackgroundWorker.Pause();
            CurrentState = State.Paused;
        }

        public void Resume()
        {
            LpLogger.LOG_D("Resuming workers");
            _mainBackgroundWorker.Resume();
            _cacheBackgroundWorker.Resume();
            _imagesBackgroundWorker.Resume();
            _instantBackgroundWorker.Resume();
            CurrentState = State.Started;
        }

        /// <summary>
        /// Pause BackgroundWorker to stop Internet work (all other workers should continue working)
        /// </summary>
        public void PauseInternetWorkers()
        {
            if (CurrentState != State.Started)
            {
                LpLogger.LOG_W("TaskDispatcher is not working. Current state: " + CurrentState);
                return;
            }
            LpLogger.LOG_D("Pausing internet workers");
            _imagesBackgroundWorker.Pause();
        }

        public void CancelCurrentTaskOfMainWorker()
        {
            if (CurrentState != State.Started)
            {
                LpLogger.LOG_W("TaskDispatcher is not working. Current state: " + CurrentState);
                return;
            }

            _mainBackgroundWorker.CancelCurrentTask();
        }

        public void ResumeInternetWorkers()
        {
            LpLogger.LOG_D("Resuming internet workers");
            _imagesBackgroundWorker.Resume();
        }
    }
}
