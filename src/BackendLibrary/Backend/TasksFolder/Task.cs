using System;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.EngineFolder.Tasks;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// A unit of background work run by the task dispatcher's workers.
    /// </summary>
    public abstract class Task
    {
        public string Name { get; private set; }

        /// <summary>
        /// A necessary task belongs to the loading chain: its failure stops the chain and is
        /// handled by FailEventsHandler. An optional task's failure is reported and dropped.
        /// </summary>
        public bool IsNecessaryTask { get; private set; }

        protected Task(string name, bool isNecessaryTask = false)
        {
            Name = name;
            IsNecessaryTask = isNecessaryTask;
        }

        public abstract void ExecuteTask();

        /// <summary>
        /// Runs the task on the calling thread. A necessary task's exception is rethrown to the
        /// worker; an optional task's exception is logged here, the loading indicator is hidden and,
        /// for a task the user waits for, the matching message is shown.
        /// </summary>
        public System.Threading.Tasks.Task DoTaskAndCatchExceptions()
        {
            try
            {
                ExecuteTask();
            }
            catch (Exception e)
            {
                var exception = e is AggregateException && e.InnerException != null ? e.InnerException : e;
                if (IsNecessaryTask)
                {
                    if (exception != e)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception).Throw();
                    }
                    throw;
                }
                OnOptionalTaskFailed(exception);
            }
            return System.Threading.Tasks.Task.CompletedTask;
        }

        private void OnOptionalTaskFailed(Exception exception)
        {
            LpLogger.LOG_W("Task failed: " + Name, exception);
            if (IsBackgroundTask())
            {
                return;
            }
            try
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                if (exception is LpNoInternetException || exception is LpNetworkTurnedOffException
                    || exception is LpNoResponseException || exception is LpWiFiCaptivePortalException
                    || Engine.NetworkState == NetworkState.NoInternetConnection)
                {
                    ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
                }
                else
                {
                    ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable, I18N.SORRY_FUNCTION_UNVAILABLE);
                }
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("Cannot report failed task: " + Name, e);
            }
        }

        /// <summary>
        /// Work the user does not wait for: its failure is only logged.
        /// </summary>
        private bool IsBackgroundTask()
        {
            return this is AbstractLoadImageTask || this is SyncTask || this is SyncGeofencesTask
                   || this is SyncGiftCertificatesTask || this is SendLogsTask || this is SendAnalyticsTask
                   || this is SmartPingTask || this is SleepTask || this is SetProgressBarTask
                   || this is PushMessageArrivedTask || this is SendUserDataTask;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
