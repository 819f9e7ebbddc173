/*
 * Runs queued tasks one at a time on a dedicated named thread. Producers either append tasks or
 * put them at the head with the high-priority methods, all under the static QueueMutex, and
 * Consume waits on that lock while the list is empty. Pausing uses a separate flag guarded by
 * PauseMutex. Consume checks it before taking each task, so a running task finishes first. Add
 * calls made before Start are dropped. Stop clears the list, enqueues a WorkerDestroyTask and sets
 * the stopping flag, and the thread exits at its next check.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.EngineFolder
{
    public class Worker
    {
        private readonly List<Task> _tasks = new List<Task>();
        /// <summary>
        /// Starts as true, so every Add method ignores tasks until Start clears it; Stop sets it
        /// again.
        /// </summary>
        private volatile bool _isStopping = true;

        private volatile bool _isPaused = false;
        /// <summary>
        /// Per-worker lock for pausing. Consume waits on it while paused, and Resume and Stop pulse
        /// it.
        /// </summary>
        public readonly object PauseMutex = new object();

        public Thread Thread;
        private readonly string _name;

        private const int TIMEOUT = 60000;

        public enum LpTaskType
        {
            Main,
            Cache,
            Images,
            Instant,
        };

        private readonly LpTaskType _type;

        private Thread _currentTask;

        public Worker(LpTaskType type)
        {
            _type = type;
            _name = type.ToString();
            Thread = new Thread(Consume);
            Thread.Name = _name;
        }

        public void Start()
        {
            LpLogger.LOG_D("Start thread: " + _name + " (" + Thread.ManagedThreadId + ") ");
            _isStopping = false;
            _isPaused = false;
            try
            {
                Thread.Start();
            }
            catch (ThreadAbortException e)
            {
                LpLogger.LOG_E(_name + " - ThreadAbortException", e);
            }
        }

        public void Stop()
        {
            LpLogger.LOG_D("Stop thread: " + _name + " (" + Thread.ManagedThreadId + ") ");
            ClearTaskQueue();
            // The destroy task must be queued before _isStopping is set, because AddTask ignores
            // tasks once stopping. Its pulse also wakes a consumer that is waiting for work.
            AddTask(new WorkerDestroyTask());
            _isStopping = true;
            lock (PauseMutex)
            {
                // Wakes a paused consumer so it sees the stopping flag and returns.
                Monitor.PulseAll(PauseMutex);
            }
        }

        public void Pause()
        {
            LpLogger.LOG_D("Pause thread: " + _name + " (" + Thread.ManagedThreadId + ") ");
            lock (PauseMutex)
            {
                _isPaused = true;
            }
        }

        public void Resume()
        {
            // Resume only clears a pause; it never revives a stopped worker.
            if (_isStopping)
            {
                return;
            }
            LpLogger.LOG_D("Resume thread: " + _name + " (" + Thread.ManagedThreadId + ") ");
            lock (PauseMutex)
            {
                _isPaused = false;
                Monitor.PulseAll(PauseMutex);
            }
        }

        /// <summary>
        /// Static, so one lock guards the queues of all Worker instances. Each PulseAll wakes
        /// waiting consumers of every worker, and each one rechecks its own list.
        /// </summary>
        public static object QueueMutex = new object();

        private void Consume()
        {
            while (true)
            {
                Task task;

                // check pause mutex
                lock (PauseMutex)
                {
                    // Loops rather than waiting once, so any wakeup rechecks both flags; a paused
                    // worker leaves only through Resume or Stop.
                    while (_isPaused && !_isStopping)
                    {
                        Monitor.Wait(PauseMutex);
                    }
                }

                // check for thread stop
                if (_isStopping) return;

                // check for new task (check queue mutex)
                lock (QueueMutex)
                {
                    while (_tasks.Count == 0 && !_isStopping)
                    {
                        Monitor.Wait(QueueMutex);
                    }

                    // check for thread stop
                    if (_isStopping) break;

                    // Takes the head, so appended tasks run in FIFO order and tasks inserted at
                    // the front run next.
                    task = _tasks[0];
                    _tasks.RemoveAt(0);

                    // the destroy task ends the worker
                    if (task is WorkerDestroyTask)
                        break;
                }

                // check for thread stop
                if (_isStopping) return;

                // do task
                DoTaskAndCatchAllExceptions(task);
            }
        }

        public void AddTask(Task task)
        {
            if (_isStopping)
            {
                return;
            }
            lock (QueueMutex)
            {
                // A SyncTask is dropped when the last queued task is a SyncTask and more than one
                // task is queued. With exactly one queued SyncTask, a second one is still added.
                if (task is SyncTask && _tasks.Count > 1 && _tasks[_tasks.Count - 1] is SyncTask)
                    return;
                _tasks.Add(task);
                Monitor.PulseAll(QueueMutex);
            }
        }

        public void AddWithDuplicateCheck(Task task)
        {
            if (_isStopping)
            {
                return;
            }
            lock (QueueMutex)
            {
                // Only DownloadImageFromInetTask is deduplicated, using the task's equality; other
                // tasks are always appended. The pulse happens even when nothing is added.
                if (!(shouldRemoveTaskDuplicatesFromQueue(task) && _tasks.Contains(task)))
                {
                    _tasks.Add(task);
                }
                Monitor.PulseAll(QueueMutex);
            }
        }

        public void AddHighPriorityTask(Task task)
        {
            if (_isStopping)
            {
                return;
            }

            lock (QueueMutex)
            {
                if (shouldRemoveTaskDuplicatesFromQueue(task))
                {
                    // Removes the first equal queued copy, so the download moves to the front
                    // instead of appearing twice.
                    _tasks.Remove(task);
                }
                _tasks.Insert(0, task);
                Monitor.PulseAll(QueueMutex);
            }
        }

        public void AddHighPriorityListOfTasks(List<Task> tasks)
        {
            if (_isStopping)
            {
                return;
            }

            lock (QueueMutex)
            {
                foreach (var task in tasks)
                {
                    if (shouldRemoveTaskDuplicatesFromQueue(task))
                    {
                        _tasks.Remove(task);
                    }
                }
                // InsertRange keeps the list's order, so tasks[0] runs first, ahead of everything
                // already queued.
                _tasks.InsertRange(0, tasks);
                Monitor.PulseAll(QueueMutex);
            }
        }

        private bool shouldRemoveTaskDuplicatesFromQueue(Task task)
        {
            return task is DownloadImageFromInetTask;
        }

        public void ClearTaskQueue()
        {
            lock (QueueMutex)
            {
                // Only tasks that implement IPaymentProcessingTask stay in the list, both here and
                // when Stop clears it.
                _tasks.RemoveAll(obj => !(obj is PaymentProcessing.IPaymentProcessingTask));
                Monitor.PulseAll(QueueMutex);
            }
        }

        public void DoTaskAndCatchAllExceptions(Task task)
        {
            try
            {
                try
                {
                    // Exceptions that escape a task during shutdown are discarded; at other times
                    // they reach the handlers below.
                    task.DoTaskAndCatchExceptions();
                }
                catch (Exception)
                {
                    if (_isStopping)
                    {
                        // It was thrown during shutdown of worker and we don't need it.
                    }
                    else
                    {
                        throw;
                    }
                }

            }
            catch (ThreadAbortException)
            {
                LpLogger.LOG_W("ThreadAbortException. Task: " + task);
            }
            catch (MethodAccessException)
            {
                LpLogger.LOG_W("MethodAccessException. Task: " + task);
            }
            catch (Exception e)
            {
                // Any other failure is logged and reported to FailEventsHandler, and the worker
                // then moves on to the next task.
                LpLogger.LOG_E("Task failed", e, task.ToString());
                FailEventsHandler.OnNecessaryTaskFailed(task, e.ToString());
            }
        }

        public void CancelCurrentTask()
        {
            try
            {
                if (_currentTask != null)
                {
                    _currentTask.Abort();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
