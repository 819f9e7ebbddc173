using System;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.CacheFolder;
using BackendLibrary.LogFolder;
using BackendLibrary.TextsFolder;
using BackendLibrary.Utils.i18n;
using TorriDor.Modules.DigitalOrdering.Tasks;
using Task = BackendLibrary.Backend.TasksFolder.Task;

namespace BackendLibrary.Backend.EngineFolder
{
    /// <summary>
    /// What the user sees when the loading fails, and the destructive events: cache wipes and the
    /// city or language change from the info screen.
    /// </summary>
    public static class FailEventsHandler
    {
        private enum FailKind
        {
            NoInternet,
            ServiceUnavailable,
            CaptivePortal,
            ForceUpdate
        }

        /// <summary>
        /// A necessary task failed. In a first launch the chain stops and the failed-start message
        /// offers to try again; in a later launch the loading goes on with the saved data and the
        /// user is told why it may be old; after loading the matching message is shown.
        /// </summary>
        public static void OnNecessaryTaskFailed(Task task, string error)
        {
            LpLogger.LOG_W("Necessary task failed: " + task + Environment.NewLine + error);
            var frontend = LpBackend.Instance.Frontend;
            frontend.HideLoadingIndicator();
            var kind = GetFailKind(error);

            if (kind == FailKind.ForceUpdate)
            {
                TaskDispatcher.Instance().CancelTasks();
                ApplicationMessage.CreateOkMessage(MessageLogicType.ForceUpdate, I18N.FORCE_UPDATE, () => frontend.ExitApplication());
                return;
            }

            if (Engine.IsInitialLoading())
            {
                if (Engine.IsFirstLaunchInHistory())
                {
                    TaskDispatcher.Instance().CancelTasks();
                    ApplicationMessage.CreateFirstLaunchFailedUpMessage();
                    return;
                }
                switch (kind)
                {
                    case FailKind.CaptivePortal:
                        ApplicationMessage.CreateOkMessage(MessageLogicType.CafeInternetDetectCommonLaunch, I18N.CHECK_CAFE_INTERNET_ACCESS);
                        break;
                    case FailKind.ServiceUnavailable:
                        ApplicationMessage.CreateOkMessage(MessageLogicType.ServiceUnavaliableCommonLaunch, I18N.SERVICE_UNVAILABLE);
                        break;
                    default:
                        ApplicationMessage.CreateOkMessage(MessageLogicType.NoInternetCommonLaunch, I18N.NO_INTERNET);
                        break;
                }
                if (task is EngineLoadingFinishedTask)
                {
                    EngineUtils.NavigateFromLoadingScreen();
                }
                return;
            }

            if (kind == FailKind.ServiceUnavailable)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable, I18N.SORRY_FUNCTION_UNVAILABLE);
            }
            else
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
            }
        }

        /// <summary>
        /// The resume handling failed while the loading was still running.
        /// </summary>
        public static void OnFailedDuringInitialLoading()
        {
            if (Engine.IsInitialLoading() && Engine.IsFirstLaunchInHistory())
            {
                TaskDispatcher.Instance().CancelTasks();
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateFirstLaunchFailedUpMessage();
            }
        }

        /// <summary>
        /// The server wiped the model: the app must start over.
        /// </summary>
        public static void OnWipeWithRestartMessage()
        {
            ApplicationMessage.CreateOkMessage(MessageLogicType.PleaseRestartApplication, I18N.PLEASE_RESTART_APP,
                () => Engine.Instance.Restart());
        }

        /// <summary>
        /// Deletes parts of the cache: the model (with the digital-ordering data), card images, section
        /// images, kept logs and analytics, the downloaded texts, the other caches (push messages,
        /// geofences) and the device id keychain. Without the model the next start is a first launch.
        /// </summary>
        public static void DeleteFilesInCache(bool model, bool cardsImages, bool sectionsImages, bool logs, bool texts, bool otherCaches, bool keychain)
        {
            try
            {
                if (model)
                {
                    ModelCache.DeleteModel();
                    DOCache.DeleteMenu();
                    if (Engine.Instance != null)
                    {
                        Engine.Instance.PersistenceFields.FirstLaunchCompleted = false;
                        PersistenceCache.SavePersistenceFields();
                    }
                }
                if (cardsImages)
                {
                    ImagesCache.DeleteCardsImages();
                }
                if (sectionsImages)
                {
                    ImagesCache.DeleteSectionsImages();
                }
                if (cardsImages && sectionsImages)
                {
                    ImagesCache.DeleteAllImages();
                }
                if (logs)
                {
                    LpLogger.DeleteAllLogs();
                    if (Engine.Instance != null)
                    {
                        Engine.Instance.Analytics.RemoveEvents(Engine.Instance.Analytics.GetEvents());
                    }
                }
                if (texts)
                {
                    TextsCache.DeleteTexts();
                    I18N.SetTextSource(new ResourcesTexts());
                }
                if (otherCaches)
                {
                    PushCache.Clear();
                    GeofencingCache.Delete();
                    Engine.GeofencingModule = null;
                }
                if (keychain)
                {
                    ModelCache.DeleteDeviceIdKeychain();
                }
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("Cannot delete files in cache", e);
            }
        }

        /// <summary>
        /// Debug screen: the engine stops (saving its state first), every cache and the language and
        /// city chosen from the old server's lists are deleted, and a first launch starts from the
        /// loading screen.
        /// </summary>
        public static void ClearCacheFromDebug()
        {
            Engine.Instance.Stop();
            DeleteFilesInCache(true, true, true, true, true, true, false);
            Engine.Instance.PersistenceFields.SelectedLanguageId = 0;
            Engine.Instance.PersistenceFields.SelectedCityId = 0;
            PersistenceCache.SavePersistenceFields();
            LpBackend.Instance.Frontend.ClearCacheFromDebug();
            LpBackend.Instance.Frontend.RestartApplication();
            Engine.Instance.Start();
        }

        /// <summary>
        /// The city was changed from the info screen: the new city's client gets its partner info and
        /// cards.
        /// </summary>
        public static void OnChangeCityOnInfoScreen()
        {
            Engine.ScheduleUpdatePartnerInfo();
            Engine.ScheduleSyncImmediately();
            LpBackend.Instance.Frontend.ShowMainScreen();
        }

        /// <summary>
        /// The language was changed from the info screen: texts, partner info and cards come again in
        /// the new language.
        /// </summary>
        public static void OnChangeLanguageOnInfoScreen()
        {
            Engine.ScheduleUpdateTexts();
            Engine.ScheduleUpdatePartnerInfo();
            Engine.ScheduleSyncImmediately();
            LpBackend.Instance.Frontend.ShowMainScreen();
        }

        private static FailKind GetFailKind(string error)
        {
            error = error ?? "";
            if (error.Contains("ForceUpdate"))
            {
                return FailKind.ForceUpdate;
            }
            if (error.Contains("LpWiFiCaptivePortalException"))
            {
                return FailKind.CaptivePortal;
            }
            if (error.Contains("LpServiceUnavaliableException") || error.Contains("LpErrorResponseStatusException")
                || error.Contains("LpUnexpectedResponseException"))
            {
                return FailKind.ServiceUnavailable;
            }
            return FailKind.NoInternet;
        }
    }
}
