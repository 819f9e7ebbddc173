/*
 * Acts as the single facade that the frontend screens call to read partner and model data and to
 * report button presses and screen openings. It keeps one lazily created instance, and nearly
 * every member reads from or writes to the shared `Engine.Instance` model, so the engine must be
 * initialized before most getters are used. Screen-open and button handlers run hint and message
 * logic in a fixed order, showing at most one hint before they fall back to the message queue.
 * Form and personal-info handlers check answers first, then store them in the model, save it and
 * schedule work; invalid input instead moves focus to an answer and queues an OK message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BackendLibrary.Backend;
using BackendLibrary.Backend.Blackbox;
using BackendLibrary.Backend.BlackboxFolder;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Forms;
using BackendLibrary.Backend.ModelFolder.GiftCertificates;
using BackendLibrary.Backend.ModelFolder.Internal;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.FormProxy;
using BackendLibrary.Frontend;
using BackendLibrary.LogFolder;
using BackendLibrary.PlatformConfiguration;
using BackendLibrary.QuestionProxy;
using BackendLibrary.SocialNetworks;
using TorriDor;
using Frontend;
using Frontend.Activities;
using BackendLibrary.Utils.i18n;
using BackendLibrary.Backend.TasksFolder;

namespace BackendLibrary
{
    public partial class LpBackend
    {
        /// <summary>
        /// Set only by `Initialize`; `Instance` reads it and creates it on first access.
        /// </summary>
        private static LpBackend _instance;

        public readonly IPlatformConfiguration PlatformConfiguration;
        public readonly IFrontend Frontend;

        public ApplicationScreenType CurrentScreenType = ApplicationScreenType.Default;

        public Card CurrentShowingCard;

        /// <summary>
        /// Milliseconds taken from the current time when the instance is constructed, not when a
        /// button is first pressed.
        /// </summary>
        public long _lastDoneButtonTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);

        /// <summary>
        /// Fetched from the frontend on every access rather than cached here.
        /// </summary>
        public ILpGoogleAnalyticsTracker LpGoogleAnalyticsTracker
        {
            get { return Frontend.GetLpGoogleAnalyticsTracker(); }
        }

        /// <summary>
        /// Any exception from the engine status check is logged and reported as not running, so
        /// callers never see it.
        /// </summary>
        public static bool IsEngineRunning()
        {
            try
            {
                return _instance != null && Engine.IsRunning();
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("Cant detect LpBackend status", e);
                return false;
            }
        }

        /// <summary>
        /// The first access creates the backend with the default platform configuration and
        /// frontend, so code that needs a custom configuration must call `Initialize` before
        /// anything reads this property.
        /// </summary>
        public static LpBackend Instance
        {
            get
            {
                if (_instance == null)
                {
                    Initialize(new LpPlatformConfiguration(), new LpFrontend());
                }
                // A restart runs only when the engine exists but has no model, a frontend context
                // is set, the engine is not running, and the context is neither of the two start
                // activities.
                if (!AndroidFlagBackendAlreadyRestarted && Engine.Instance != null && Engine.Instance.Model == null && LpFrontend.Context != null
                && !Engine.IsRunning() && !(LpFrontend.Context is StartApplication) && !(LpFrontend.Context is StartActivity))
                {
                    // The flag is raised around the reload so that any `Instance` access made
                    // during these calls skips this block, which stops the restart from starting
                    // again inside itself; the flag is lowered once both calls return.
                    AndroidFlagBackendAlreadyRestarted = true;
                    Engine.Instance.PerformCommonLoadingAsync();
                    LpFrontend.RestartFrontendAfterSystemKilling();
                    AndroidFlagBackendAlreadyRestarted = false;
                }
                return _instance;
            }
        }

        public static bool AndroidFlagBackendAlreadyRestarted = false;

        private bool _eulaTextAgreeChecked = false;
        private bool _needToAskAboutApp = false;

        private long LastDeliveryIsNotAvailableMessageTimestamp = 0;

        public static bool IsInitialized()
        {
            return _instance != null;
        }

        public static int GetBuildVersion()
        {
            return new LpPlatformConfiguration().BuildVersion;
        }

        /// <summary>
        /// Picks the server in priority order: the one stored in the persisted fields, then the
        /// release server for non-debug builds, otherwise the test server.
        /// </summary>
        public static string GetServerAddress()
        {
            if (Engine.Instance != null && Engine.Instance.PersistenceFields != null)
            {
                return Server.GetServerByUrl(Engine.Instance.PersistenceFields.ServerUrl).UrlPost;
            }
            if (!new LpPlatformConfiguration().IsDebugConfiguration)
            {
                return Server.RELEASE_SERVER.UrlPost;
            }
            return Server.TEST_SERVER.UrlPost;
        }

        /// <summary>
        /// `_instance` is assigned before `Engine.Initialize`, so if the engine throws, the error
        /// is only logged and the backend instance stays set with the engine left as it is.
        /// </summary>
        public static void Initialize(IPlatformConfiguration platformConfiguration, IFrontend frontend)
        {
            try
            {
                _instance = new LpBackend(platformConfiguration, frontend);
                Engine.Initialize();
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("Cant initialize LpBackend", e);
            }
        }

        private LpBackend(IPlatformConfiguration platformConfiguration, IFrontend frontend)
        {
            PlatformConfiguration = platformConfiguration;
            Frontend = frontend;
        }

        /// <summary>
        /// Uses the partner's tech support phone when the partner info and its phone both exist,
        /// otherwise the model's default phone.
        /// </summary>
        public string TechSupportPhoneToCall
        {
            get
            {
                if (Engine.Instance.Model.PartnerInfo != null && Engine.Instance.Model.PartnerInfo.TechSupportPhone != null)
                {
                    return Engine.Instance.Model.PartnerInfo.TechSupportPhone.PhoneToCall;
                }
                return Engine.Instance.Model.DefaultTechSupportPhone.PhoneToCall;
            }
        }

        public string PhonePrefix
        {
            get { return Engine.Instance.Model.PartnerInfo.PhonePrefix; }
        }

        /// <summary>
        /// The partner's format string gets `sum` as argument `{0}`; for example, the format "{0}
        /// pts" with "120" gives "120 pts".
        /// </summary>
        public string CurrencyFormat(string sum)
        {
            return string.Format(Engine.Instance.Model.PartnerInfo.CurrencyFormat, sum);
        }

        /// <summary>
        /// Joins the partner's about-app text with the EULA: partner text "A" and EULA "B" give
        /// "A&lt;br/&gt;&lt;br/&gt;B"; an empty partner text gives "B" alone; an empty EULA leaves
        /// the partner text unchanged.
        /// </summary>
        public string TextAboutApp
        {
            get {
                string sourceText = Engine.Instance.Model.PartnerInfo.TextAboutApp;
                if (!string.IsNullOrEmpty(EulaText))
                {
                    if (string.IsNullOrEmpty(Engine.Instance.Model.PartnerInfo.TextAboutApp))
                    {
                        sourceText = EulaText;
                    }
                    else
                    {
                        sourceText += "<br/><br/>" + EulaText;
                    }
                }
                return sourceText;
            }
        }

        /// <summary>
        /// The showing flag is cleared first so that the message center treats no message as on
        /// screen when it picks the next one.
        /// </summary>
        public void OnClickedDoneButtonOnOrderStatusScreen()
        {
            Engine.Instance.MessageCenter.IsMessageShowing = false;

            Engine.Instance.MessageCenter.TryToShowNextMessage();
        }

        /// <summary>
        /// Returns null instead of throwing when the model or the partner info has not loaded yet.
        /// </summary>
        public string TextAboutPartner
        {
            get
            {
                if (Engine.Instance.Model == null || Engine.Instance.Model.PartnerInfo == null)
                {
                    return null;
                }
                return Engine.Instance.Model.PartnerInfo.TextAboutPartner;
            }
        }

        public string TextEnterPersonalInfo
        {
            get
            {
                if (Engine.Instance.Model == null || Engine.Instance.Model.PartnerInfo == null)
                {
                    return null;
                }
                return Engine.Instance.Model.PartnerInfo.TextEnterPersonalInfo;
            }
        }

        /// <summary>
        /// Each launch stage has its own text and falls back to the general text when that is null;
        /// an empty string is not null, so it is returned as is.
        /// </summary>
        public string GetTextEnterPersonalInfo(WhenShow whenShow)
        {
            switch (whenShow)
            {
                case WhenShow.FirstLaunch:
                    return Engine.Instance.Model.PartnerInfo.TextEnterPersonalInfoFirstLaunch ?? TextEnterPersonalInfo;
                case WhenShow.SecondLaunch:
                    return Engine.Instance.Model.PartnerInfo.TextEnterPersonalInfoSecondLaunch ?? TextEnterPersonalInfo;
                case WhenShow.AfterValidation:
                    return Engine.Instance.Model.PartnerInfo.TextEnterPersonalInfoAfterValidation ?? TextEnterPersonalInfo;
                default:
                    return TextEnterPersonalInfo;
            }
        }

        public int PublicId
        {
            get { return Engine.Instance.Model.PublicId; }
        }

        /// <summary>
        /// -1 in the model means no offers section; a section that exists but is not a
        /// `ParentSection` also yields null because of the `as` cast.
        /// </summary>
        public ParentSection OfferSection
        {
            get {
                int id = Engine.Instance.Model.OffersSectionId;
                if (id == -1)
                {
                    return null;
                }
                return Section.GetSectionById(id) as ParentSection;
            }
        }

        public ParentSection PresentSection
        {
            get {
                int id = Engine.Instance.Model.PresentsSecionId;
                if (id == -1)
                {
                    return null;
                }
                return Section.GetSectionById(id) as ParentSection;
            }
        }

        /// <summary>
        /// Formats the time as day.month.year, then four spaces, then 24-hour
        /// hours:minutes:seconds.
        /// </summary>
        public string LastSyncTimestamp
        {
            get
            {
                DateTime lastSyncTimestamp = Engine.Instance.Model.LastSyncTimestamp;
                return lastSyncTimestamp.ToString("dd.MM.yyyy") + "    " + lastSyncTimestamp.ToString("HH:mm:ss");
            }
        }

        public bool IsSubscribedToPush
        {
            get { return Engine.Instance.Model.SubscriptionToPush; }
        }

        public bool IsEulaChecked
        {
            get { return Engine.Instance.Model.IsEulaChecked; }
        }

        /// <summary>
        /// Returns 0 while the model is not loaded.
        /// </summary>
        public int Points
        {
            get {
                if (Engine.Instance.Model == null)
                {
                    return 0;
                }
                return Engine.Instance.Model.GetPointsAmount();
            }
        }

        /// <summary>
        /// An empty string, not null, when partner info is missing, so `TextAboutApp` can test it
        /// with `IsNullOrEmpty`.
        /// </summary>
        public string EulaText
        {
            get {
                if (Engine.Instance.Model.PartnerInfo != null)
                {
                    return Engine.Instance.Model.PartnerInfo.EulaText;
                }
                return "";
            }
        }

        public int PartnerId
        {
            get { return Engine.Instance.PersistenceFields.PartnerId; }
        }

        public string ServerUrl
        {
            get { return Engine.Instance.PersistenceFields.ServerUrl; }
        }

        public int StartPresentId
        {
            get { return Engine.Instance.Model.StartPresentId; }
        }

        public List<Language> Languages
        {
            get { return Engine.Instance.Model.Languages; }
        }

        public List<District> Cities
        {
            get { return Engine.Instance.Model.Districts; }
        }

        public SocialAccount FacebookAccount
        {
            get { return Engine.Instance.Model.FacebookAccount; }
        }

        public SocialAccount VkontakteAccount
        {
            get { return Engine.Instance.Model.VkontakteAccount; }
        }

        /// <summary>
        /// Always returns null.
        /// </summary>
        public SocialAccount TwitterAccount
        {
            get { return null; }
        }

        public SocialAccount OdnoklassnikiAccount
        {
            get { return Engine.Instance.Model.OdnoklassnikiAccount; }
        }

        public bool NeedToShowChangeCityButton
        {
            get { return Engine.Instance.Model.MultiCity; }
        }
        public bool NeedToShowChangeLanguageButton
        {
            get { return Engine.Instance.Model.MultiLanguage; }
        }

        public Menu Menu
        {
            get { return Engine.Instance.Model.Menu; }
        }

        public FollowGroupFacebookCard CurrentLikedFacebookCard { get; set; }

        /// <summary>
        /// Returns the first section with a matching id, or logs a warning and returns null when
        /// none matches.
        /// </summary>
        public Section GetSection(int sectionId)
        {
            Section section = Engine.Instance.Model.Sections.FirstOrDefault(s => s.Id == sectionId);
            if (section == null)
            {
                LpLogger.LOG_W("No section " + sectionId + " in model");
                return null;
            }
            return section;
        }

        public List<Question> PersonalInfoQuestions
        {
            get { return Engine.Instance.Model.GetSortedPersonalInfoQuestions(); }
        }

        /// <summary>
        /// Builds the questions for one launch stage: first the questions tagged with exactly that
        /// stage, then the untagged (Default) ones if the stage's feature flag is on. For example,
        /// SecondLaunch with "enter-personal-info-at-second-launch" off returns only the questions
        /// tagged SecondLaunch.
        /// </summary>
        public List<Question> GetPersonalInfoQuestions(WhenShow whenShow)
        {
            List<Question> listToReturn = new List<Question>();

            // The `!= Default` test makes this pass add nothing when `whenShow` is Default; in
            // that case the second pass supplies all of the Default questions.
            listToReturn.AddRange(Engine.Instance.Model.GetSortedPersonalInfoQuestions().Where((question) => {
                return question.WhenShow != WhenShow.Default && question.WhenShow == whenShow;
            }));

            if ((whenShow == WhenShow.FirstLaunch && IsFeatureActive("enter-personal-info-at-first-launch")) ||
                (whenShow == WhenShow.SecondLaunch && IsFeatureActive("enter-personal-info-at-second-launch")) ||
                (whenShow == WhenShow.AfterValidation && IsFeatureActive("enter-personal-info-after-validation")) ||
                whenShow == WhenShow.Default)
            {
                listToReturn.AddRange(Engine.Instance.Model.GetSortedPersonalInfoQuestions().Where((question) =>
                {
                    return question.WhenShow == WhenShow.Default;
                }));
            }

            // Joining the two filtered runs breaks the source order, so the combined list is
            // sorted by priority again.
            listToReturn.Sort(new Comparison<Question>(Backend.ModelFolder.Questions.Question.PriorityComparator));
            return listToReturn;
        }

        public List<Section> Sections
        {
            get
            {
                // `Model.Lock` is held only while the list reference is fetched; callers that go
                // through the list later do so outside the lock.
                lock(Model.Lock) {
                    return Engine.Instance.Model.SectionsToView;
                }
            }
        }

        public Section WindowsPhoneFixedSection
        {
            get { return Section.GetSectionById(Engine.Instance.Model.WindowsPhoneFixedSectionId); }
        }

        public List<Section> WindowsPhoneOtherSections
        {
            get {
                // C# `lock` is reentrant, so calling `Sections`, which takes the same lock, from
                // inside this block does not deadlock.
                lock(Model.Lock) {
                    List<Section> list = Sections;
                    // Drops the fixed Windows Phone section and any section with no cards from the
                    // list `Sections` returned.
                    list.RemoveAll(section => section.Id == Engine.Instance.Model.WindowsPhoneFixedSectionId || section.Cards.Count == 0);
                    return list;
                }
            }
        }

        public List<GiftCertificateImage> GiftCertificateImages
        {
            get {
                lock (Model.Lock) {
                    // `List.Sort` reorders the list the model returned in place, under the lock,
                    // before handing it out.
                    List<GiftCertificateImage> list = Engine.Instance.Model.GiftCertificateImages;
                    list.Sort(new Comparison<GiftCertificateImage>(AbstractCard.PriorityComparator));
                    return list;
                }
            }
        }

        public List<GiftCertificateItem> GiftCertificateItems
        {
            get {
                lock (Model.Lock) {
                    List<GiftCertificateItem> list = Engine.Instance.Model.GiftCertificateItems;
                    list.Sort(new Comparison<GiftCertificateItem>(GiftCertificateItem.PriorityComparator));
                    return list;
                }
            }
        }

        public List<MenuCard> MenuCartItems
        {
            get { return Menu.GetCartItems(); }
        }

        /// <summary>
        /// Picks the form text by menu delivery type; any type other than Delivery or PickUp gives
        /// an empty string.
        /// </summary>
        public string DeliveryFormText
        {
            get {
                if (Engine.Instance.Model.Menu.Type == Menu.DeliveryType.Delivery)
                {
                    return Engine.Instance.Model.Menu.DeliveryFormText;
                }
                if (Engine.Instance.Model.Menu.Type == Menu.DeliveryType.PickUp)
                {
                    return Engine.Instance.Model.Menu.PickUpFormText;
                }
                return "";
            }
        }

        /// <summary>
        /// Same choice as `DeliveryFormText`, but an unmatched type gives null here rather than an
        /// empty list.
        /// </summary>
        public List<Question> DeliveryQuestions
        {
            get {
                if (Engine.Instance.Model.Menu.Type == Menu.DeliveryType.Delivery)
                {
                    return Engine.Instance.Model.Menu.DeliveryQuestions;
                }
                if (Engine.Instance.Model.Menu.Type == Menu.DeliveryType.PickUp)
                {
                    return Engine.Instance.Model.Menu.PickUpFormQuestions;
                }
                return null;
            }
        }

        public string DeliveryCartPanelText
        {
            get { return Menu.TotalPriceInCurrency(); }
        }

        private int requestSmsCurrentCount = -1;

        /// <summary>
        /// Partner 925 gets a threshold of 5; every other partner gets 4.
        /// </summary>
        public int MinimalFeedbackAfterBCRatingWithoutComment
        {
            get {
                    if (PartnerId == 925)
                    {
                        return 5;
                    }

                    return 4;
                }
        }

        /// <summary>
        /// Read and cleared by `OnMainScreenOpened`, so the DO hint is shown at most once for each
        /// time the flag is set.
        /// </summary>
        private static bool NeedToShowDOHintOnMainScreen = false;
        public static int PresentIdThatWeWantToGetInDigitalOrder = -1;
        public static bool OnlyDissmissDOHint = false;
        public static bool ClickedOnDOCardOnHint = false;

        public Card GetCard(int id)
        {
            return Engine.Instance.Model.GetCard(id);
        }

        public MenuCategory GetMenuCategory(int id)
        {
            return MenuCategory.FindCategoryById(id);
        }

        public MenuCard GetMenuItem(int id)
        {
            return Menu.FindMenuItemById(id);
        }

        public bool IsFeatureActive(string feature)
        {
            return Engine.Instance.Model.IsFeatureActive(feature);
        }

        /// <summary>
        /// The model is saved immediately, and then a sync is scheduled so the new token is sent.
        /// </summary>
        public void SetDeviceToken(string deviceToken)
        {
            Engine.Instance.Model.DeviceToken = deviceToken;
            Engine.ScheduleSaveModelImmediately();
            Engine.ScheduleUberSync();
        }

        /// <summary>
        /// Runs the main-screen steps in order, and the first hint shown ends the method.
        /// Permission checks and the pending phone confirmation always run; partner 1579 stops
        /// there. Any exception is logged and the screen is left as it is.
        /// </summary>
        public void OnMainScreenOpened()
        {
            try
            {
                Frontend.CheckDeviceAutoStartSettings();
                Frontend.CheckGeofencePermission();
                if (Engine.NeedToAskPhoneConfirmation)
                {
                    // The flag is cleared before the screen is shown, so the confirmation is asked
                    // only once even if the main screen opens again.
                    Engine.NeedToAskPhoneConfirmation = false;
                    Frontend.ShowPhoneConfirmationEnterPhoneScreen(Engine.Instance.Model.PhoneConfirmation.TextWhyConfirm);
                }
                if (Engine.Instance.PersistenceFields.PartnerId == 1579)
                {
                    return;
                }
                if (NeedToShowDOHintOnMainScreen)
                {
                    Frontend.ShowDOHintOnMainScreen();
                    NeedToShowDOHintOnMainScreen = false;
                    return;
                }
                // Goes through the `Instance` getter, which also runs its restart check.
                if (Instance.DOEngine != null)
                {
                    Instance.AnalyticsClickedBackOnDOScreenAfterHint();
                }
                if (HintsCenter.NeedToShowExitValidationHint)
                {
                    HintsCenter.NeedToShowExitValidationHint = false;
                    StartShowingExitPresentValidationHint();
                    return;
                }
                // When the bonus card hint is shown, the message queue is tried as well; when the
                // first-present hint is shown instead, no message is tried, and only if neither
                // hint shows does the queue run.
                if (HintsCenter.TryToShowBonusCardHintOnMainScreen())
                {
                    Engine.Instance.MessageCenter.TryToShowNextMessage();
                }
                else if (!HintsCenter.TryToShowFirstPresentHintOnMainScreen())
                {
                    Engine.Instance.MessageCenter.TryToShowNextMessage();
                }
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("OnMainScreenOpened: Can't do backend functions at main screen", e);
            }
        }

        public void OnClickNextButtonOnBonusCardHintOnMainScreen()
        {
            try
            {
                HintsCenter.CloseBonusCardHintOnMainScreen();
                // Moves on to the first-present hint after the bonus card hint closes, keeping the
                // same order as `OnMainScreenOpened`.
                if (!HintsCenter.TryToShowFirstPresentHintOnMainScreen())
                {
                    Engine.Instance.Model.IsMulticodeActive();
                }
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("OnClickNextButtonOnBonusCardHintOnMainScreen", e);
            }
        }

        public void OnClickNextButtonOnFirstPresentHintOnMainScreen()
        {
            try
            {
                HintsCenter.CloseFirstPresentHintOnMainScreen();
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("OnClickNextButtonOnFirstPresentHintOnMainScreen", e);
            }
        }

        public void OnPresentScreenOpened(int cardId)
        {
            try
            {
                // Short-circuit order: the points hint, then the get-present hint, and only if
                // neither shows and the present cannot be taken now, the popup with the model's
                // reason, so at most one of the three appears.
                if (!HintsCenter.TryToShowPointsHintOnPresentScreen(cardId) && !HintsCenter.TryToShowGetPresentHintOnPresentScreen(cardId) && LpBackendUtils.IsNeedToShowCantGetPresentNow(cardId))
                {
                    Frontend.ShowPopup(Engine.Instance.Model.CantUseStartPresentReason);
                }
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("Cant do backend functions at present screen", e);
            }
        }

        public void OnClickNextButtonOnPointsHintOnPresentScreen(int cardId)
        {
            try
            {
                HintsCenter.ClosePointsHint();
                // Continues the chain from `OnPresentScreenOpened` after the points hint: the
                // get-present hint, otherwise the cannot-get-present popup.
                if (!HintsCenter.TryToShowGetPresentHintOnPresentScreen(cardId) && LpBackendUtils.IsNeedToShowCantGetPresentNow(cardId))
                {
                    Frontend.ShowPopup(Engine.Instance.Model.CantUseStartPresentReason);
                }
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("OnClickNextButtonOnPointsHintOnPresentScreen", e);
            }
        }

        public void OnClickNextButtonOnGetPresentHintOnPresentScreen(int cardId)
        {
            HintsCenter.CloseGetPresentHintOnPresentScreen(cardId);
        }

        public void OnBonusCardSumInputScreenOpened()
        {
            HintsCenter.TryToShowValidateBonusCardHintOnSumInputScreen();
        }

        public void OnClickNextButtonOnValidateBonusCardHint()
        {
            HintsCenter.CloseValidateBonusCardHint();
        }

        public void StartShowingExitPresentValidationHint()
        {
            HintsCenter.TryToShowExitPresentValidationHint();
        }

        public void OnClickNextButtonOnExitPresentValidationHint()
        {
            HintsCenter.CloseExitPresentValidationHint();
        }

        /// <summary>
        /// When every answer is valid, each answer is copied onto its form field and the form
        /// replaces any stored form with the same id. The model is saved before the submit task is
        /// scheduled, so the entered answers are kept even if submission does not finish.
        /// </summary>
        public void OnClickedNextButtonOnFormScreen(List<IFormProxy> answers, Form form)
        {
            IFormProxy incorrectAnswer;
            if (LpBackendUtils.CheckAllFormAnswersCorrect(answers, out incorrectAnswer))
            {

                foreach (IFormProxy formProxy in answers)
                {
                    object answer = formProxy.GetAnswer();
                    formProxy.GetField().FormAnswer = answer;
                }

                // Removing by id before adding keeps a single copy of the form in `Model.Forms`;
                // the new copy goes to the end of the list.
                Engine.Instance.Model.Forms.RemoveAll(form1 => form1.Id == form.Id);
                Engine.Instance.Model.Forms.Add(form);

                Engine.ScheduleSaveModelImmediately();

                Frontend.ShowLoadingIndicator(form.FormProcessingText);

                Engine.ScheduleTaskImmediately(new SumbitFormTask(form));
            }
            else
            {
                // Focus moves only when the check reported an incorrect answer; the error message
                // is queued in either case.
                if (incorrectAnswer != null)
                {
                    incorrectAnswer.SetFocusToAnswer();
                }
                ApplicationMessage.CreateOkMessage(MessageLogicType.EnterCorrectAnswersForQuestions, I18N.PERSONAL_INFO_SCREEN_ENTER_CORRECT_INFO);
            }
        }

        public void OnClickedNextButtonOnPersonalInfoScreen(List<IQuestionProxy> answers, bool canGoBack, Question question = null)
        {
            try
            {
                // Analytics is recorded before validation, so every press is counted whether or
                // not the answers are accepted.
                Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.PersonalInfoScreen,
                    I18N.GetKeyByValue(I18N.NEXT), new AnalyticsOption(AnalyticsOption.ButtonText, I18N.NEXT));
                if (LpBackendUtils.CheckAllAnswersCorrect(answers, Engine.Instance.Model.PartnerInfo.Questions, false))
                {
                    List<EnteredAnswer> answersList = answers.Select(questionProxy => questionProxy.GetAnswer()).ToList();
                    // With no answer proxies on screen, the answer already held by the passed-in
                    // question is saved instead, so a single-question screen still saves its
                    // value.
                    if (answers.Count == 0 && question != null)
                    {
                        answersList.Add(question.EnteredAnswer);
                    }
                    LpBackendUtils.SavePersonalInfoAndShowMainScreen(answersList, canGoBack);
                }
                else
                {
                    // Focuses the first answer that fails against the partner's questions, then
                    // queues the same OK message as the form screen.
                    LpBackendUtils.GetFirstIncorrectAnswer(answers, Engine.Instance.Model.PartnerInfo.Questions).SetFocusToAnswer();
                    ApplicationMessage.CreateOkMessage(MessageLogicType.EnterCorrectAnswersForQuestions, I18N.PERSONAL_INFO_SCREEN_ENTER_CORRECT_INFO);
                }
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("OnClickedNextButtonOnPersonalInfoScreen error", e);
            }
        }

        /// <summary>
        /// Records the press in analytics before it switches to the info screen.
        /// </summary>
        public void OnClickedInfoButtonOnMainScreen()
        {
            Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.MainScreen,
                I18N.GetKeyByValue(I18N.INFO), new AnalyticsOption(AnalyticsOption.ButtonText, I18N.INFO));
            Frontend.ShowInfoScreen();
        }

        /// <summary>
        /// Records the back press on the info screen, then returns to the main screen.
        /// </summary>
        public void OnClickedBackButtonOnInfoScreenIphone()
        {
            Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.InfoScreen,
                I18N.GetKeyByValue(I18N.BACK), new AnalyticsOption(AnalyticsOption.ButtonText, I18N.BACK));
            Frontend.ShowMainScreen();
        }
    }
}
