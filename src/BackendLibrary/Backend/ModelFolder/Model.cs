/*
 * Holds the state the client keeps between runs and during sync, together with the operations that
 * change it. Cards live in ShownCards and HiddenCards, plus three single loyalty cards; every add,
 * update or move goes through Put, which replaces any card with the same Id and carries over its
 * client state. Sections form one flat list, and parent sections get their child lists rebuilt
 * after loading and after each SortSections. Points are spent locally at once and recorded as
 * pending uses, which ApplyPendingResponses removes as the server answers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.Backend.ModelFolder.Forms;
using BackendLibrary.Backend.ModelFolder.GiftCertificates;
using BackendLibrary.Backend.ModelFolder.Internal;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.LogFolder;
using BackendLibrary.SocialNetworks;
using BackendLibrary.Utils.i18n;
using TorriDor;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// The whole client state that is saved to disk and kept in step with the server by the sync:
    /// identity, partner info, cards and sections, points, pending validations, settings and
    /// texts. Every write from a task happens under Model.Lock.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Model
    {
        /// <summary>
        /// The single lock for model writes. Because it is static, it guards every Model instance
        /// at once; BonusCard.TeaspoonValidate takes it around its changes.
        /// </summary>
        public static readonly object Lock = new object();

        #region identity and partner

        [DataMember]
        public string ClientId { get; set; }

        /// <summary>
        /// Shown next to the discount card code by DiscountCard.Validate.
        /// </summary>
        [DataMember]
        public int PublicId { get; set; }

        [DataMember]
        public string DeviceToken { get; set; }

        /// <summary>
        /// The device id kept on the device's storage so that a reinstall keeps the client.
        /// </summary>
        [DataMember]
        public string DeviceIdSdAndroid { get; set; }

        /// <summary>
        /// The constructor sets this from the device clock, not from the server-corrected one.
        /// </summary>
        [DataMember]
        public long FirstInstallTimestamp { get; set; }

        [DataMember]
        public PartnerInfo PartnerInfo { get; set; }

        [DataMember]
        public bool MultiCity { get; set; }

        [DataMember]
        public bool MultiLanguage { get; set; }

        [DataMember]
        public int SelectedCityId { get; set; }

        [DataMember]
        public int SelectedLanguageId { get; set; }

        [DataMember]
        public List<Language> Languages { get; set; }

        [DataMember]
        public string TextToAskLanguage { get; set; }

        [DataMember]
        public List<District> Cities { get; set; }

        [DataMember]
        public List<District> Districts { get; set; }

        [DataMember]
        public string TextToAskCity { get; set; }

        [DataMember]
        public List<string> Features { get; set; }

        [DataMember]
        public long TextsVersion { get; set; }

        [DataMember]
        public LogLevel LogLevel { get; set; }

        #endregion

        #region points and validations

        /// <summary>
        /// Read and written through GetPointsAmount, SetPointsAmount and SpendPoints; SpendPoints
        /// can take it below zero.
        /// </summary>
        [DataMember]
        public int PointsAmount { get; set; }

        [DataMember]
        public List<Balance> Balances { get; set; }

        /// <summary>
        /// Validations made on the device and not yet answered by the server; every sync sends
        /// them.
        /// </summary>
        [DataMember]
        public List<PendingUse> PendingUses { get; set; }

        /// <summary>
        /// Client coupon ids of the codes used on this device and not yet confirmed.
        /// </summary>
        [DataMember]
        public List<int> UsedValidationCodes { get; set; }

        /// <summary>
        /// Set by BonusCard validation; nothing in this class clears it.
        /// </summary>
        [DataMember]
        public bool UserValidatedBonusCard { get; set; }

        /// <summary>
        /// Set by BonusCard.TeaspoonValidate for each present taken.
        /// </summary>
        [DataMember]
        public bool UserValidatedPresent { get; set; }

        [DataMember]
        public int StartPresentId { get; set; }

        [DataMember]
        public bool CanUseStartPresentNow { get; set; }

        [DataMember]
        public string CantUseStartPresentReason { get; set; }

        #endregion

        #region cards and sections

        /// <summary>
        /// Each list holds at most one card per Id as long as every change goes through Put and the
        /// Remove and Move methods.
        /// </summary>
        [DataMember]
        public List<Card> ShownCards { get; set; }

        [DataMember]
        public List<Card> HiddenCards { get; set; }

        [DataMember]
        public BonusCard BonusCard { get; set; }

        [DataMember]
        public DiscountCard DiscountCard { get; set; }

        [DataMember]
        public PayWithPointsCard PayWithPointsCard { get; set; }

        [DataMember]
        public List<Section> Sections { get; set; }

        [DataMember]
        public int WindowsPhoneFixedSectionId { get; set; }

        /// <summary>
        /// -1 = the partner has no such section.
        /// </summary>
        [DataMember]
        public int OffersSectionId { get; set; }

        /// <summary>
        /// Also starts at -1 in the constructor, like OffersSectionId.
        /// </summary>
        [DataMember]
        public int PresentsSecionId { get; set; }

        [DataMember]
        public int OpenUrlTriggerCardId { get; set; }

        [DataMember]
        public Menu Menu { get; set; }

        [DataMember]
        public List<Form> Forms { get; set; }

        [DataMember]
        public long GiftCertificateVersion { get; set; }

        [DataMember]
        public List<GiftCertificateImage> GiftCertificateImages { get; set; }

        [DataMember]
        public List<GiftCertificateItem> GiftCertificateItems { get; set; }

        [DataMember]
        public long GeofenceVersion { get; set; }

        [DataMember]
        public List<HintType> ShownHints { get; set; }

        #endregion

        #region messages, feedback, promo codes

        [DataMember]
        public List<ServerMessage> Messages { get; set; }

        [DataMember]
        public List<FeedbackMessage> FeedbackRecords { get; set; }

        [DataMember]
        public FeedbackMessage CurrentFeedbackMessage { get; set; }

        /// <summary>
        /// Set together with UserValidatedBonusCard whenever a bonus card code is shown.
        /// </summary>
        [DataMember]
        public bool NeedToAskFeedbackAfterBonuscardValidation { get; set; }

        /// <summary>
        /// -1 = none.
        /// </summary>
        [DataMember]
        public int LastOutletId { get; set; }

        /// <summary>
        /// -1 = no promo code entered.
        /// </summary>
        [DataMember]
        public int EnteredPromoCode { get; set; }

        [DataMember]
        public bool PromoCodeEnabled { get; set; }

        [DataMember]
        public string TextToAskPromoCode { get; set; }

        [DataMember]
        public string TextToEnterPromoCode { get; set; }

        [DataMember]
        public bool DoNotAskUserAboutPromoCodeAnymore { get; set; }

        [DataMember]
        public InviteFriendPromoCode InviteFriendPromoCode { get; set; }

        [DataMember]
        public bool AskToLeaveMarketFeedback { get; set; }

        [DataMember]
        public long LastRateOnMarketAskTimestamp { get; set; }

        /// <summary>
        /// Nullable, so it can stay null until an answer is stored.
        /// </summary>
        [DataMember]
        public RateAppOnMarketAnswerType? RateAppOnMarketAnswer { get; set; }

        [DataMember]
        public UpdateInfo SavedForceUpdateInfo { get; set; }

        #endregion

        #region personal info

        [DataMember]
        public bool IsUserAuthorized { get; set; }

        [DataMember]
        public bool HasUnsentPersonalInfo { get; set; }

        [DataMember]
        public bool NeedToSendUserDataInSync { get; set; }

        /// <summary>
        /// SetCorrectUserDataFlags always sets exactly one of this flag and
        /// NeedToSendUserDataInSync.
        /// </summary>
        [DataMember]
        public bool NeedToSendUserDataOnPisServer { get; set; }

        [DataMember]
        public long UserDataLastEditTimestamp { get; set; }

        [DataMember]
        public PhoneConfirmation PhoneConfirmation { get; set; }

        [DataMember]
        public bool IsEulaChecked { get; set; }

        #endregion

        #region servers, time, push

        [DataMember]
        public List<ImageServer> ImageServers { get; set; }

        /// <summary>
        /// Starts empty, and a blank value makes SetCorrectUserDataFlags send edits with the sync.
        /// </summary>
        [DataMember]
        public string UserDataServerAddress { get; set; }

        [DataMember]
        public string PPServerAddress { get; set; }

        [DataMember]
        public decimal PPServerGateMinAmount { get; set; }

        [DataMember]
        public BasePaymentModel.Gate PPServerGate { get; set; }

        [DataMember]
        public string LogServer { get; set; }

        /// <summary>
        /// Starts at LpDateTime.DefaultDateTime, before any sync has run.
        /// </summary>
        [DataMember]
        public DateTime LastSyncTimestamp { get; set; }

        /// <summary>
        /// Server time (ms) of the last sync reply.
        /// </summary>
        [DataMember]
        public long LastSyncTimestampServer { get; set; }

        /// <summary>
        /// Server clock minus device clock in milliseconds (set from each sync reply).
        /// </summary>
        [DataMember]
        public long TimeDiffClientServer { get; set; }

        /// <summary>
        /// The partner's time zone, "UTC+03:00".
        /// </summary>
        [DataMember]
        public string TimeZoneOffset { get; set; }

        [DataMember]
        public bool NeedToUpdateProcesses { get; set; }

        [DataMember]
        public bool SubscriptionToPush { get; set; }

        [DataMember]
        public bool IsSubscriptionToPushChanged { get; set; }

        [DataMember]
        public bool AppleSubscriptionToPushStatus { get; set; }

        #endregion

        #region social networks

        [DataMember]
        public SocialAccount FacebookAccount { get; set; }

        [DataMember]
        public SocialAccount VkontakteAccount { get; set; }

        [DataMember]
        public SocialAccount OdnoklassnikiAccount { get; set; }

        [DataMember]
        public SocialAccount GoogleAccount { get; set; }

        [DataMember]
        public List<Like> InstagramLikes { get; set; }

        [DataMember]
        public Like UserLikeTripadvisor { get; set; }

        [DataMember]
        public string InstagramAccessToken { get; set; }

        /// <summary>
        /// Posts the client made to social networks since the last sync.
        /// </summary>
        [DataMember]
        public List<SocialPost> UserSocialPosts { get; set; }

        #endregion

        /// <summary>
        /// Every list starts empty and every reference list is non-null. The -1 values mean none,
        /// the log level is Info, the four social accounts exist with their network types, and the
        /// time zone starts as "UTC+03:00".
        /// </summary>
        public Model()
        {
            Languages = new List<Language>();
            Cities = new List<District>();
            Districts = new List<District>();
            Features = new List<string>();
            LogLevel = LogLevel.Info;
            Balances = new List<Balance>();
            PendingUses = new List<PendingUse>();
            UsedValidationCodes = new List<int>();
            ShownCards = new List<Card>();
            HiddenCards = new List<Card>();
            Sections = new List<Section>();
            OffersSectionId = -1;
            PresentsSecionId = -1;
            Forms = new List<Form>();
            GiftCertificateImages = new List<GiftCertificateImage>();
            GiftCertificateItems = new List<GiftCertificateItem>();
            ShownHints = new List<HintType>();
            Messages = new List<ServerMessage>();
            FeedbackRecords = new List<FeedbackMessage>();
            LastOutletId = -1;
            EnteredPromoCode = -1;
            ImageServers = new List<ImageServer>();
            UserDataServerAddress = "";
            PPServerAddress = "";
            LogServer = "";
            LastSyncTimestamp = LpDateTime.DefaultDateTime;
            TimeZoneOffset = "UTC+03:00";
            FacebookAccount = new SocialAccount(SocialAccount.SocialNetworkType.Facebook);
            VkontakteAccount = new SocialAccount(SocialAccount.SocialNetworkType.Vkontakte);
            OdnoklassnikiAccount = new SocialAccount(SocialAccount.SocialNetworkType.Odnoklassniki);
            GoogleAccount = new SocialAccount(SocialAccount.SocialNetworkType.Google);
            InstagramLikes = new List<Like>();
            UserSocialPosts = new List<SocialPost>();
            FirstInstallTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.UtcNow);
        }

        /// <summary>
        /// After a load, each parent section gets its ChildSections rebuilt from the loaded flat
        /// Sections list.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            LinkChildSections();
        }

        #region points

        /// <summary>
        /// Plain accessors of PointsAmount. Unlike SpendPoints, SetPointsAmount does not touch the
        /// sync delta.
        /// </summary>
        public int GetPointsAmount()
        {
            return PointsAmount;
        }

        public void SetPointsAmount(int amount)
        {
            PointsAmount = amount;
        }

        /// <summary>
        /// Points leave the balance at once. While a sync is on the way they are also kept in
        /// Engine.PointsSyncDelta, because that reply does not know about them yet.
        /// </summary>
        public void SpendPoints(int points)
        {
            // Zero returns at once; any other value is subtracted with no lower bound. A balance
            // of 100 with 30 spent during a sync becomes 70 and the delta drops by 30; a balance
            // of 20 minus 30 gives -10.
            if (points == 0)
            {
                return;
            }
            PointsAmount -= points;
            if (Engine.IsSyncProcessing)
            {
                Engine.PointsSyncDelta -= points;
            }
        }

        /// <summary>
        /// Appends without checking for a match already in the list; ApplyPendingResponses removes
        /// one entry per matched answer.
        /// </summary>
        public void AddPendingUse(PendingUse pendingUse)
        {
            PendingUses.Add(pendingUse);
        }

        /// <summary>
        /// The server's verdicts on the pending uses: answered uses are dropped; a rejection is
        /// told to the client with the server's cause. The points come back with the sync's own
        /// points amount.
        /// </summary>
        public void ApplyPendingResponses(List<PendingResponse> responses)
        {
            if (responses == null)
            {
                return;
            }
            foreach (var response in responses)
            {
                // A response is matched on type, card id and client timestamp together, and only
                // the first match is taken. A response with no match is logged and skipped, so the
                // same answer arriving twice removes one use and then only logs.
                var pending = PendingUses.FirstOrDefault(use => use.Type == response.Type && use.CardId == response.CardId && use.ClientTimestamp == response.ClientTimestamp);
                if (pending == null)
                {
                    LpLogger.LOG_W("No pending use for response: card " + response.CardId + ", " + response.ClientTimestamp);
                    continue;
                }
                PendingUses.Remove(pending);
                if (pending.ValidationInfo != null)
                {
                    // Frees the coupon id the use had marked; List.Remove drops only the first
                    // copy of it.
                    UsedValidationCodes.Remove(pending.ValidationInfo.ClientCouponId);
                }
                if (!response.Accepted)
                {
                    // Accepted and rejected uses both leave the list. Only a rejection is logged,
                    // and it reaches the client as an OK message only when the cause has text.
                    LpLogger.LOG_W("Use was rejected by server: " + pending + " " + response.ErrorCause);
                    if (!string.IsNullOrWhiteSpace(response.ErrorCause))
                    {
                        ApplicationMessage.CreateOkMessage(MessageLogicType.Default, response.ErrorCause);
                    }
                }
            }
        }

        #endregion

        #region features

        public bool IsFeatureActive(string feature)
        {
            // A null Features list counts as no features. Names are matched exactly, so
            // "Multicode" would not match "multicode".
            return Features != null && Features.Contains(feature);
        }

        public bool IsMulticodeActive()
        {
            return IsFeatureActive("multicode");
        }

        /// <summary>
        /// Whether to ask for the city depends only on MultiCity, not on how many cities are
        /// listed.
        /// </summary>
        public bool ShouldAskCity()
        {
            return MultiCity;
        }

        #endregion

        #region cards

        /// <summary>
        /// Shown and hidden cards and the loyalty cards.
        /// </summary>
        public List<Card> AllCards
        {
            get
            {
                // Builds a new list on each call, in the order shown, hidden, then the bonus,
                // discount and pay-with-points cards when set. Adding to or removing from it
                // leaves the model's lists alone.
                var cards = new List<Card>(ShownCards);
                cards.AddRange(HiddenCards);
                if (BonusCard != null)
                {
                    cards.Add(BonusCard);
                }
                if (DiscountCard != null)
                {
                    cards.Add(DiscountCard);
                }
                if (PayWithPointsCard != null)
                {
                    cards.Add(PayWithPointsCard);
                }
                return cards;
            }
        }

        /// <summary>
        /// What the main screen may list: the shown cards and the loyalty cards.
        /// </summary>
        public List<Card> VisibleCards
        {
            get
            {
                // Here the loyalty cards come before the shown cards, whereas AllCards puts them
                // last; hidden cards are left out.
                var cards = new List<Card>();
                if (BonusCard != null)
                {
                    cards.Add(BonusCard);
                }
                if (DiscountCard != null)
                {
                    cards.Add(DiscountCard);
                }
                if (PayWithPointsCard != null)
                {
                    cards.Add(PayWithPointsCard);
                }
                cards.AddRange(ShownCards);
                return cards;
            }
        }

        public Card GetCard(int id)
        {
            // Takes the first card with the id in AllCards order, so a shown card is found before
            // a hidden one; null entries are skipped.
            return AllCards.FirstOrDefault(card => card != null && card.Id == id);
        }

        public Card GetCardFromShown(int id)
        {
            return ShownCards.FirstOrDefault(card => card != null && card.Id == id);
        }

        /// <summary>
        /// Replaces a card with the same Id in place, keeping its list position and passing on the
        /// old card's client state; otherwise the card is appended. A null card is ignored.
        /// </summary>
        private static void Put(List<Card> cards, Card card)
        {
            if (card == null)
            {
                return;
            }
            var index = cards.FindIndex(existing => existing.Id == card.Id);
            if (index >= 0)
            {
                KeepClientState(cards[index], card);
                cards[index] = card;
            }
            else
            {
                cards.Add(card);
            }
        }

        /// <summary>
        /// A card the server sends again keeps what the client knows of it: opened, referred to by
        /// a message, and the images already loaded for the same version.
        /// </summary>
        private static void KeepClientState(Card oldCard, Card newCard)
        {
            // Nothing happens when either side is null or both are the same object. The flags
            // below only ever turn on, never off.
            if (oldCard == null || newCard == null || ReferenceEquals(oldCard, newCard))
            {
                return;
            }
            newCard.WasOpened = newCard.WasOpened || oldCard.WasOpened;
            if (oldCard is Cards.Coupons.Coupon && newCard is Cards.Coupons.Coupon)
            {
                ((Cards.Coupons.Coupon) newCard).WasUsedInMessageWithCard |= ((Cards.Coupons.Coupon) oldCard).WasUsedInMessageWithCard;
            }
            // Loaded images carry over only when versions are equal. An old version 7 with a
            // loaded preview and a new version 7 share that image, but a new version 8 keeps its
            // own unloaded image.
            if (oldCard.Version == newCard.Version)
            {
                if (newCard.PreviewImage != null && oldCard.PreviewImage != null && oldCard.PreviewImage.IsLoaded())
                {
                    newCard.PreviewImage.Image = oldCard.PreviewImage.Image;
                }
                if (newCard.BigImage != null && oldCard.BigImage != null && oldCard.BigImage.IsLoaded())
                {
                    newCard.BigImage.Image = oldCard.BigImage.Image;
                }
            }
        }

        /// <summary>
        /// AddCardToHidden and UpdateCardInHidden both use Put, so adding a known Id updates that
        /// card and updating an unknown Id adds it. The shown-list pair below works the same way.
        /// </summary>
        public void AddCardToHidden(Card card)
        {
            Put(HiddenCards, card);
        }

        /// <summary>
        /// Removes every card with the id; an unknown id changes nothing.
        /// </summary>
        public void RemoveCardFromHidden(int id)
        {
            HiddenCards.RemoveAll(card => card.Id == id);
        }

        public void UpdateCardInHidden(Card card)
        {
            Put(HiddenCards, card);
        }

        public void AddCardToShown(Card card)
        {
            Put(ShownCards, card);
        }

        public void RemoveCardFromShown(int id)
        {
            ShownCards.RemoveAll(card => card.Id == id);
        }

        public void UpdateCardInShown(Card card)
        {
            Put(ShownCards, card);
        }

        public void MoveCardFromHiddenToShown(Card card)
        {
            if (card == null)
            {
                return;
            }
            // When the hidden list has its own instance, that instance is moved and keeps its
            // state. Only when the id is missing there is the given card shown, and Put then
            // merges it with any shown card that has the same id.
            var hiddenCard = HiddenCards.FirstOrDefault(existing => existing.Id == card.Id) ?? card;
            HiddenCards.RemoveAll(existing => existing.Id == card.Id);
            Put(ShownCards, hiddenCard);
        }

        public void MoveCardFromShownToHidden(Card card)
        {
            if (card == null)
            {
                return;
            }
            // The mirror of the move above, from shown to hidden; TeaspoonValidate uses it after a
            // present is taken.
            var shownCard = ShownCards.FirstOrDefault(existing => existing.Id == card.Id) ?? card;
            ShownCards.RemoveAll(existing => existing.Id == card.Id);
            Put(HiddenCards, shownCard);
        }

        /// <summary>
        /// The setters of the loyalty cards report whether anything the main screen shows changed;
        /// a missing card in the reply removes it.
        /// </summary>
        public bool SetBonusCard(BonusCard card)
        {
            // The change is measured before the old state is copied over. With a null new card,
            // KeepClientState does nothing, and that counts as a change only if a card was set.
            var changed = IsLoyaltyCardChanged(BonusCard, card);
            KeepClientState(BonusCard, card);
            BonusCard = card;
            return changed;
        }

        public bool SetDiscountCard(DiscountCard card)
        {
            var changed = IsLoyaltyCardChanged(DiscountCard, card);
            KeepClientState(DiscountCard, card);
            DiscountCard = card;
            return changed;
        }

        public bool SetPayWithPointsCard(PayWithPointsCard card)
        {
            var changed = IsLoyaltyCardChanged(PayWithPointsCard, card);
            KeepClientState(PayWithPointsCard, card);
            PayWithPointsCard = card;
            return changed;
        }

        private static bool IsLoyaltyCardChanged(LoyaltyCard oldCard, LoyaltyCard newCard)
        {
            if (oldCard == null || newCard == null)
            {
                // When one side is null, it is a change unless both are null. Otherwise only Id
                // and Version count, so a card with the same Id and Version but new texts reports
                // no change.
                return oldCard != newCard;
            }
            return oldCard.Id != newCard.Id || oldCard.Version != newCard.Version;
        }

        #endregion

        #region sections

        public void AddSection(Section section)
        {
            if (section == null)
            {
                return;
            }
            // Replaces by Id but always appends, so a replaced section moves to the end until
            // SortSections runs. Child links are not rebuilt here.
            Sections.RemoveAll(existing => existing.Id == section.Id);
            Sections.Add(section);
        }

        /// <summary>
        /// Behaves exactly like AddSection, so an unknown section is added.
        /// </summary>
        public void UpdateSection(Section section)
        {
            AddSection(section);
        }

        public void RemoveSection(int id)
        {
            // The parents' child links stay as they were until SortSections runs.
            Sections.RemoveAll(section => section.Id == id);
        }

        public void SortSections()
        {
            // Sorting comes first, then LinkChildSections, which sorts each child list separately.
            Sections.Sort(AbstractSection.PriorityComparator);
            LinkChildSections();
        }

        /// <summary>
        /// Each parent section lists the child sections that name it, highest priority first.
        /// </summary>
        private void LinkChildSections()
        {
            if (Sections == null)
            {
                return;
            }
            foreach (var parent in Sections.OfType<ParentSection>())
            {
                // A child is linked only when its ParentId names a parent in the list; a child
                // with no such parent appears under none. Each parent gets a new list on every
                // call.
                var children = Sections.OfType<ChildSection>().Where(child => child.ParentId == parent.Id).ToList();
                children.Sort(AbstractSection.PriorityComparator);
                parent.ChildSections = children;
            }
        }

        /// <summary>
        /// The top-level sections with something to show, highest priority first.
        /// </summary>
        public List<Section> SectionsToView
        {
            get
            {
                // Returns only the parent sections that IsVisibile passes, in a new list. Child
                // sections are never listed here, only through their parents.
                var sections = Sections.Where(section => section is ParentSection && section.IsVisibile()).ToList();
                sections.Sort(AbstractSection.PriorityComparator);
                return sections;
            }
        }

        #endregion

        #region personal info

        public List<Question> GetSortedPersonalInfoQuestions()
        {
            // Returns a sorted copy, so PartnerInfo.Questions keeps its order; without partner
            // info or questions an empty list is returned.
            if (PartnerInfo == null || PartnerInfo.Questions == null)
            {
                return new List<Question>();
            }
            var questions = new List<Question>(PartnerInfo.Questions);
            questions.Sort(Question.PriorityComparator);
            return questions;
        }

        /// <summary>
        /// Edited personal info goes to the user-data server when the partner has one, else with
        /// the next sync.
        /// </summary>
        public void SetCorrectUserDataFlags()
        {
            // A blank or whitespace address, like the constructor's empty default, routes edits to
            // the sync; exactly one flag ends up true.
            if (!string.IsNullOrWhiteSpace(UserDataServerAddress))
            {
                NeedToSendUserDataOnPisServer = true;
                NeedToSendUserDataInSync = false;
            }
            else
            {
                NeedToSendUserDataInSync = true;
                NeedToSendUserDataOnPisServer = false;
            }
        }

        /// <summary>
        /// Writes the answers into the partner's personal-info questions of the current model.
        /// </summary>
        public static void ApplyEnteredAnswers(List<EnteredAnswer> answers)
        {
            // Being static, it works on Engine.Instance.Model rather than on any instance it is
            // reached through. Nothing happens when there are no answers or no partner questions.
            var model = Engine.Instance.Model;
            if (answers == null || model.PartnerInfo == null || model.PartnerInfo.Questions == null)
            {
                return;
            }
            foreach (var answer in answers)
            {
                if (answer == null)
                {
                    continue;
                }
                // Null answers and answers whose question is not found are skipped. A found
                // question holds the answer object itself, not a copy.
                var question = Question.GetQuestion(answer.QuestionId, model.PartnerInfo.Questions);
                if (question != null)
                {
                    question.EnteredAnswer = answer;
                }
            }
        }

        /// <summary>
        /// Writes the answers into the given delivery form questions and into the same questions
        /// of the other delivery form, so both forms start filled next time.
        /// </summary>
        public static void ApplyDeliveryEnteredAnswers(List<EnteredAnswer> answers, List<Question> questions)
        {
            if (answers == null)
            {
                return;
            }
            var menu = Engine.Instance.Model.Menu;
            // The given questions come first, then both menu forms. When the given list is one of
            // those forms, its questions appear twice, which only sets the same answer twice.
            var allQuestions = new List<Question>();
            if (questions != null)
            {
                allQuestions.AddRange(questions);
            }
            if (menu != null)
            {
                allQuestions.AddRange(menu.DeliveryQuestions);
                allQuestions.AddRange(menu.PickUpFormQuestions);
            }
            foreach (var answer in answers)
            {
                if (answer == null)
                {
                    continue;
                }
                // Every question with the id receives the same answer object, so the forms share
                // it afterwards.
                foreach (var question in allQuestions.Where(question => question.Id == answer.QuestionId))
                {
                    question.EnteredAnswer = answer;
                }
            }
        }

        #endregion

        #region misc

        public void ClearPromoCode()
        {
            // Resets to -1, the value that means no promo code.
            EnteredPromoCode = -1;
        }

        public Phone DefaultTechSupportPhone
        {
            // Builds a new Phone from the I18N texts on each read, one for display and one for
            // calling.
            get { return new Phone(I18N.DEFAULT_TECH_SUPPORT_PHONE_TO_SHOW, I18N.DEFAULT_TECH_SUPPORT_PHONE_TO_CALL); }
        }

        /// <summary>
        /// The partner's offset from UTC: "UTC+03:00" gives 10800000, "UTC-05:30" gives -19800000;
        /// anything unreadable gives 0.
        /// </summary>
        public long GetTimeZoneOffsetMillis()
        {
            if (string.IsNullOrWhiteSpace(TimeZoneOffset))
            {
                return 0;
            }
            var text = TimeZoneOffset.Trim();
            // A UTC or GMT prefix is dropped in any letter case, and text without one is read the
            // same way. For example, "GMT-5" becomes "-5", then sign -1, hours 5 and minutes 0,
            // giving -18000000.
            if (text.StartsWith("UTC", StringComparison.OrdinalIgnoreCase) || text.StartsWith("GMT", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(3);
            }
            if (text.Length == 0)
            {
                // A bare "UTC" leaves nothing to read, so the result is 0.
                return 0;
            }
            var sign = 1;
            if (text[0] == '+' || text[0] == '-')
            {
                sign = text[0] == '-' ? -1 : 1;
                text = text.Substring(1);
            }
            var parts = text.Split(':');
            int hours;
            int minutes = 0;
            // Parts after the second are ignored, so "+03:00:15" reads as 3 hours; a non-number
            // such as "CET" fails to parse and gives 0.
            if (!int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out hours) ||
                (parts.Length > 1 && !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out minutes)))
            {
                return 0;
            }
            // The sign applies to hours and minutes together, and the arithmetic is done in long
            // so the millisecond product stays exact.
            return sign * ((hours * 60L + minutes) * 60L * 1000L);
        }

        #endregion
    }
}
