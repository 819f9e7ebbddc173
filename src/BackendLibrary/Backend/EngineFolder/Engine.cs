using System;
using System.Collections.Generic;
using System.Linq;
using BackendLibrary.Backend.Blackbox;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.EngineFolder.Persistence;
using BackendLibrary.Backend.EngineFolder.Tasks;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Geofencing;
using BackendLibrary.Backend.ModelFolder.Internal;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.CacheFolder;
using BackendLibrary.LogFolder;
using BackendLibrary.UtilsFolder;
using BackendLibrary.Utils.i18n;
using TorriDor;
using TorriDor.Modules.DigitalOrdering.Tasks;
using Task = BackendLibrary.Backend.TasksFolder.Task;

namespace BackendLibrary.Backend.EngineFolder
{
    /// <summary>
    /// The application core behind LpBackend: the loaded model and settings, and the task queue
    /// that does all server and cache work.
    /// </summary>
    public class Engine
    {
        private static readonly object StateLock = new object();

        private volatile bool _isRunning;
        private volatile bool _loadingCompleted;
        private bool _isFirstLaunchInHistory;

        public static Engine Instance { get; private set; }

        #region Runtime state

        public static NetworkState NetworkState { get; set; } = NetworkState.NotUpdated;

        public static GeofencingModule GeofencingModule { get; set; }

        public static bool IsOnValidationScreen { get; set; }

        /// <summary>
        /// Points changed on the device while a sync is running; added to the server's amount.
        /// </summary>
        public static int PointsSyncDelta { get; set; }

        public static bool IsSyncProcessing { get; set; }

        public static bool DoNotAskUserAboutPromoCodeAnymore { get; set; }

        /// <summary>
        /// Set when the first screen opens while the server requires a phone confirmation; the main screen asks once.
        /// </summary>
        public static bool NeedToAskPhoneConfirmation { get; set; }

        public static ImageServer CurrentImageServer { get; set; }

        /// <summary>
        /// The last validation the server has not confirmed yet.
        /// </summary>
        public static PendingUse LastPending
        {
            get
            {
                var model = Instance == null ? null : Instance.Model;
                return model == null || model.PendingUses == null ? null : model.PendingUses.LastOrDefault();
            }
        }

        /// <summary>
        /// Presents put into the multicode with the bonus card and not validated yet.
        /// </summary>
        public static int TeaspoonSimpleCardsCountToValidateWithBonusCard
        {
            get { return LpBackend.Instance.GetMulticodePresentsCount(); }
        }

        public Model Model { get; set; }

        public PersistenceFields PersistenceFields { get; private set; }

        public Analytics Analytics { get; private set; }

        public MessageCenter MessageCenter { get; private set; }

        public DOEngine DOEngine { get; set; }

        public BasePaymentModel PaymentProcessingModel { get; set; }

        public Billing Billing { get; set; }

        public bool WaitingForUpdateMenu { get; set; }

        /// <summary>
        /// Cities (old multicity) instead of districts.
        /// </summary>
        public bool IsOldMulticityFeature
        {
            get { return Model != null && Model.IsFeatureActive("old-multicity"); }
        }

        #endregion

        private Engine()
        {
            var platformConfiguration = LpBackend.Instance.PlatformConfiguration;
            PersistenceFields = PersistenceCache.LoadPersistenceFields();
            if (PersistenceFields == null)
            {
                PersistenceFields = new PersistenceFields
                {
                    ServerUrl = platformConfiguration.IsDebugConfiguration ? Server.TEST_SERVER.UrlPost : Server.RELEASE_SERVER.UrlPost,
                    PartnerId = platformConfiguration.PartnerId
                };
                PersistenceCache.SavePersistenceFields();
            }
            Analytics = new Analytics();
            MessageCenter = new MessageCenter();
        }

        #region Lifecycle

        /// <summary>
        /// Creates the engine with its settings, kept logs, downloaded texts and geofences. The
        /// model is loaded by Start.
        /// </summary>
        public static void Initialize()
        {
            lock (StateLock)
            {
                if (Instance != null)
                {
                    return;
                }
                Instance = new Engine();
            }
            LpLogger.LoadLogs();
            var texts = TextsCache.LoadTexts();
            if (texts != null)
            {
                I18N.SetTextSource(texts);
            }
            if (GeofencingModule == null)
            {
                GeofencingModule = GeofencingCache.Load();
            }
        }

        /// <summary>
        /// Whether Start ran and Stop did not; throws when the engine was never initialized.
        /// </summary>
        public static bool IsRunning()
        {
            return Instance._isRunning;
        }

        /// <summary>
        /// Starts the task queue and the loading: the saved model and the common loading chain, or
        /// the first-launch chain when no completed first launch is saved.
        /// </summary>
        public void Start()
        {
            lock (StateLock)
            {
                if (_isRunning)
                {
                    LpLogger.LOG_W("Engine is already running");
                    return;
                }
                _isRunning = true;
                _loadingCompleted = false;
            }
            LpLogger.LOG_I("Engine start");
            TaskDispatcher.Instance().Start();
            PerformCommonLoadingAsync();
        }

        public void Stop()
        {
            lock (StateLock)
            {
                if (!_isRunning)
                {
                    return;
                }
                _isRunning = false;
            }
            LpLogger.LOG_I("Engine stop");
            TaskDispatcher.Instance().Stop();
            SaveEverything();
        }

        /// <summary>
        /// The retry after a failed start: the queue is dropped and the loading starts over.
        /// </summary>
        public void Restart()
        {
            LpLogger.LOG_I("Engine restart");
            Stop();
            LpBackend.Instance.Frontend.ShowLoadingScreen();
            Start();
        }

        /// <summary>
        /// Loads the saved model and queues the loading of a later launch: ping, sync, loading-screen
        /// images, then the end of loading and the sending of kept logs (a crash of the last run among
        /// them). Without a model from a completed first launch the first-launch chain is queued
        /// instead.
        /// </summary>
        public void PerformCommonLoadingAsync()
        {
            Model savedModel = PersistenceFields.FirstLaunchCompleted ? ModelCache.LoadModel() : null;
            if (savedModel == null)
            {
                StartFirstLaunch();
                return;
            }

            Model = savedModel;
            _isFirstLaunchInHistory = false;
            DoNotAskUserAboutPromoCodeAnymore = Model.DoNotAskUserAboutPromoCodeAnymore;
            LoadDigitalOrdering();

            ScheduleTask(new SetProgressBarTask(10));
            ScheduleTask(new SmartPingTask());
            ScheduleTask(new SetProgressBarTask(30));
            ScheduleTask(new SyncTask(isNecessaryTask: true));
            ScheduleTask(new SetProgressBarTask(70));
            ScheduleTask(new LoadImagesOnLoadingScreenTask(true, null));
            ScheduleTask(new SetProgressBarTask(100));
            ScheduleTask(new EngineLoadingFinishedTask());
            ScheduleTask(new SendLogsTask(false));
        }

        /// <summary>
        /// A new model; the server registration and the language choice start the chain, which the
        /// language and city choices continue.
        /// </summary>
        private void StartFirstLaunch()
        {
            LpLogger.LOG_I("First launch");
            _isFirstLaunchInHistory = true;
            Model = new Model();
            DoNotAskUserAboutPromoCodeAnymore = false;
            PersistenceFields.FirstLaunchCompleted = false;
            PersistenceCache.SavePersistenceFields();

            ScheduleTask(new SetProgressBarTask(5));
            ScheduleTask(new SmartPingTask(true));
            ScheduleTask(new RegisterTask(true));
            ScheduleTask(new SetProgressBarTask(20));
            ScheduleTask(new DownloadAvailableLanguagesTask(true));
        }

        private void LoadDigitalOrdering()
        {
            try
            {
                DOCache.LoadMenu();
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("Cannot load digital ordering cache", e);
            }
        }

        /// <summary>
        /// End of the loading chain: the first launch is recorded as done and the first screen opens
        /// (promo code question, welcome slideshow or EngineUtils.NavigateFromLoadingScreen).
        /// </summary>
        public void OnLoadingCompleted()
        {
            _loadingCompleted = true;
            if (_isFirstLaunchInHistory && !PersistenceFields.FirstLaunchCompleted)
            {
                PersistenceFields.FirstLaunchCompleted = true;
                PersistenceCache.SavePersistenceFields();
                Analytics.CUSTOM_EVENT("REGISTRATION_COMPLETED");
            }
            ScheduleSaveModelImmediately();

            var frontend = LpBackend.Instance.Frontend;
            frontend.HideLoadingIndicator();
            if (Model.PromoCodeEnabled && !Model.DoNotAskUserAboutPromoCodeAnymore && !DoNotAskUserAboutPromoCodeAnymore)
            {
                ApplicationMessage.CreateAskPromoCodeMessage(Model.TextToAskPromoCode, delegate { });
                return;
            }
            if (Model.IsFeatureActive("welcome-screen-slideshow") && IsFirstLaunchInHistory())
            {
                frontend.ShowSlideshowScreen();
                return;
            }
            EngineUtils.NavigateFromLoadingScreen();
        }

        public void OnApplicationResumed()
        {
            if (_isRunning && _loadingCompleted)
            {
                ScheduleSync();
            }
        }

        public void OnApplicationMinimized()
        {
            SaveEverything();
        }

        private void SaveEverything()
        {
            try
            {
                ModelCache.SaveModel();
                PersistenceCache.SavePersistenceFields();
                LpLogger.SaveLogs();
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("Cannot save engine state", e);
            }
        }

        /// <summary>
        /// Still in the loading chain of this start (first launch or common loading).
        /// </summary>
        public static bool IsInitialLoading()
        {
            return Instance == null || !Instance._loadingCompleted;
        }

        /// <summary>
        /// This run is the app's very first launch (no completed first launch was saved).
        /// </summary>
        public static bool IsFirstLaunchInHistory()
        {
            return Instance != null && Instance._isFirstLaunchInHistory;
        }

        #endregion

        #region Scheduling

        public static void ScheduleTask(Task task)
        {
            TaskDispatcher.Instance().AddTask(task);
        }

        /// <summary>
        /// Puts the task at the head of its queue. Log sending is never queued with high priority, so
        /// it goes to the end of the main queue.
        /// </summary>
        public static void ScheduleTaskImmediately(Task task)
        {
            if (task is SendLogsTask)
            {
                TaskDispatcher.Instance().AddTask(task);
                return;
            }
            TaskDispatcher.Instance().AddHighPriorityTask(task);
        }

        /// <summary>
        /// The loading screen's progress bar shows the percent once the task is done.
        /// </summary>
        public static void ScheduleTaskWithProgressbarValue(Task task, int percent)
        {
            ScheduleTask(task);
            ScheduleTask(new SetProgressBarTask(percent));
        }

        public static void ScheduleSaveModelImmediately()
        {
            ModelCache.SaveModel();
        }

        public static void ScheduleSync()
        {
            ScheduleTask(new SyncTask());
        }

        public static void ScheduleSyncImmediately()
        {
            ScheduleTaskImmediately(new SyncTask());
        }

        /// <summary>
        /// A sync at once, followed by sending kept logs and analytics.
        /// </summary>
        public static void ScheduleUberSync()
        {
            ScheduleTaskImmediately(new SyncTask());
            ScheduleTask(new SendLogsTask(false));
            ScheduleTask(new SendAnalyticsTask());
        }

        /// <summary>
        /// Three syncs with pauses between them, for results that reach the server a little later
        /// (a validation done by the cashier). They run on the cache queue so the pauses hold up no
        /// other work.
        /// </summary>
        public static void ScheduleThreeSyncWithSleep()
        {
            var dispatcher = TaskDispatcher.Instance();
            dispatcher.AddFastCacheTask(new SyncTask());
            dispatcher.AddFastCacheTask(new SleepTask(5000));
            dispatcher.AddFastCacheTask(new SyncTask());
            dispatcher.AddFastCacheTask(new SleepTask(10000));
            dispatcher.AddFastCacheTask(new SyncTask());
        }

        public static void ScheduleUpdateTexts()
        {
            ScheduleTaskImmediately(new GetI18NTask(false));
        }

        public static void ScheduleUpdatePartnerInfo()
        {
            ScheduleTaskImmediately(new GetPartnerInfoTask(false));
        }

        public static void ScheduleDownloadAvailableCitiesTaskFirstLaunch()
        {
            ScheduleTaskWithProgressbarValue(new DownloadAvailableCitiesTask(true), 50);
        }

        /// <summary>
        /// The rest of the first launch after language and city: partner info, the first sync, the
        /// loading-screen images and the end of loading.
        /// </summary>
        public static void ScheduleFirstLaunchNecessaryTasks()
        {
            ScheduleTaskWithProgressbarValue(new GetPartnerInfoTask(true), 60);
            ScheduleTaskWithProgressbarValue(new SyncTask(isNecessaryTask: true), 80);
            ScheduleTaskWithProgressbarValue(new LoadImagesOnLoadingScreenTask(true, null), 100);
            ScheduleTask(new EngineLoadingFinishedTask());
        }

        /// <summary>
        /// The external registration ended with a confirmed SMS code: the user is authorized, a sync
        /// brings the account, then the first screen opens.
        /// </summary>
        public static void ScheduleAfterSmsVerificationNecessaryTasks()
        {
            Instance.Model.IsUserAuthorized = true;
            ScheduleSaveModelImmediately();
            ScheduleTaskImmediately(new SyncTask(true, () =>
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                EngineUtils.NavigateFromLoadingScreen();
            }));
        }

        #endregion

        #region Images

        /// <summary>
        /// Loads the image at once, from the image cache when it is there.
        /// </summary>
        public static void ScheduleHighPriorityLoadLpImage(LPImage image)
        {
            var task = CreateLoadImageTask(image);
            if (task != null)
            {
                TaskDispatcher.Instance().AddHighPriorityTask(task);
            }
        }

        public static void ScheduleHighPriorityLoadLpImages(List<LPImage> images)
        {
            var tasks = images.Select(CreateLoadImageTask).Where(task => task != null).Cast<Task>().ToList();
            if (tasks.Count > 0)
            {
                TaskDispatcher.Instance().AddHighPriorityListOfTasks(tasks);
            }
        }

        public static void ScheduleLoadMainScreenImages()
        {
            foreach (var image in GetMainScreenImages())
            {
                var task = CreateLoadImageTask(image);
                if (task != null)
                {
                    TaskDispatcher.Instance().AddWithDuplicateCheck(task);
                }
            }
        }

        /// <summary>
        /// Downloads, on the cache queue, the images of every card that are not cached yet.
        /// </summary>
        public static void ScheduleDownloadMissingHighPriorityImagesInBackground()
        {
            if (Instance == null || Instance.Model == null)
            {
                return;
            }
            List<Card> cards;
            lock (Model.Lock)
            {
                cards = Instance.Model.AllCards.ToList();
            }
            foreach (var card in cards)
            {
                foreach (var image in new[] { card.PreviewImage, card.BigImage })
                {
                    if (image != null && !string.IsNullOrEmpty(image.ImageUrl) && !ImagesCache.ImageExists(image))
                    {
                        TaskDispatcher.Instance().AddFastCacheTask(new DownloadImageFromInetTask(image));
                    }
                }
            }
        }

        public static void ScheduleHighPriorityLoadAbstractSectionPreviewImages(AbstractSection section)
        {
            if (section == null || section.Cards == null)
            {
                return;
            }
            ScheduleHighPriorityLoadLpImages(section.Cards.Select(card => card.PreviewImage).ToList());
        }

        public static void ScheduleHighPriorityLoadAllPreviewImages()
        {
            List<Card> cards;
            lock (Model.Lock)
            {
                cards = Instance.Model.ShownCards.ToList();
            }
            ScheduleHighPriorityLoadLpImages(cards.Select(card => card.PreviewImage).ToList());
        }

        public static void ScheduleLoadMenuCardsPreviewImages(MenuCategory category)
        {
            if (category == null || category.Cards == null)
            {
                return;
            }
            foreach (var card in category.Cards)
            {
                var task = CreateLoadImageTask(card.PreviewImage);
                if (task != null)
                {
                    TaskDispatcher.Instance().AddWithDuplicateCheck(task);
                }
            }
        }

        public static void ScheduleHighPriorityLoadMenuCategoriesImages()
        {
            var menu = Instance.Model.Menu;
            if (menu == null || menu.SortedCategories == null)
            {
                return;
            }
            ScheduleHighPriorityLoadLpImages(menu.SortedCategories.Select(category => category.HeaderImage).ToList());
        }

        public static void ScheduleHighPriorityLoadGiftCertificateImages()
        {
            var certificates = Instance.Model.GiftCertificateImages;
            if (certificates == null)
            {
                return;
            }
            ScheduleHighPriorityLoadLpImages(certificates.Select(certificate => certificate.PreviewImage).ToList());
        }

        /// <summary>
        /// Previews of the shown cards and the section headers: what the main screen shows first.
        /// </summary>
        public static List<LPImage> GetMainScreenImages()
        {
            var images = new List<LPImage>();
            if (Instance == null || Instance.Model == null)
            {
                return images;
            }
            lock (Model.Lock)
            {
                images.AddRange(Instance.Model.ShownCards.Select(card => card.PreviewImage));
                images.AddRange(Instance.Model.Sections.Select(section => section.HeaderImage));
            }
            return images.Where(image => image != null && !image.IsLoaded()).ToList();
        }

        /// <summary>
        /// A task that reads the image from the cache, or downloads it; null when there is nothing
        /// to load.
        /// </summary>
        public static AbstractLoadImageTask CreateLoadImageTask(LPImage image)
        {
            if (image == null || image.IsLoaded())
            {
                return null;
            }
            if (ImagesCache.ImageExists(image))
            {
                return new LoadImagesFromCacheTask(image);
            }
            if (string.IsNullOrEmpty(image.ImageUrl))
            {
                return null;
            }
            return new DownloadImageFromInetTask(image);
        }

        #endregion

        #region Other

        /// <summary>
        /// The connection state for a decision the user waits on; a state no request has set yet is
        /// taken from the device's radios.
        /// </summary>
        public static NetworkState GetNetworkStateFromForeground()
        {
            if (NetworkState != NetworkState.NotUpdated)
            {
                return NetworkState;
            }
            var configuration = LpBackend.Instance.PlatformConfiguration;
            return configuration.IsWiFiEnabled() || configuration.IsCellularDataEnabled()
                ? NetworkState.NormalConnection
                : NetworkState.NoInternetConnection;
        }

        /// <summary>
        /// A promo code is 1 to 9 digits.
        /// </summary>
        public static bool IsCorrectPromoCode(string code)
        {
            if (string.IsNullOrWhiteSpace(code))
            {
                return false;
            }
            code = code.Trim();
            return code.Length <= 9 && code.All(char.IsDigit);
        }

        /// <summary>
        /// The feedback goes to the server with the next sync.
        /// </summary>
        public static void AddFeedbackRecord(string text, int grade, FeedbackType feedbackType, int clientCouponId, int orderId, int salesOutletId)
        {
            lock (Model.Lock)
            {
                Instance.Model.FeedbackRecords.Add(new FeedbackMessage(grade, clientCouponId, feedbackType, text, orderId, salesOutletId));
            }
            ScheduleSaveModelImmediately();
            ScheduleSync();
        }

        /// <summary>
        /// A newer app version exists: the user is told and may open the store.
        /// </summary>
        public static void OnPoliteUpdateCame(UpdateInfo updateInfo)
        {
            if (updateInfo == null || updateInfo.Build <= LpBackend.Instance.PlatformConfiguration.BuildVersion)
            {
                return;
            }
            ApplicationMessage.CreateOkMessage(MessageLogicType.PoliteUpdate, I18N.POLITE_UPDATE, () =>
            {
                if (!string.IsNullOrEmpty(updateInfo.Url))
                {
                    LpBackend.Instance.Frontend.OpenRateAppOnMarket(updateInfo.Url);
                }
            });
        }

        #endregion
    }
}
