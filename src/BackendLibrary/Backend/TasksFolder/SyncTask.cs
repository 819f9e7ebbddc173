/*
 * Runs one sync round trip with the server and merges the reply into the shared model. ExecuteTask
 * records a few values the user can edit, builds the request under Model.Lock and posts it. It
 * then calls ApplyResponseToModel under the same lock; that method hands answers, cards, messages,
 * sections and wipes to helpers and reports whether the main screen should redraw. The recorded
 * values let the apply step skip or keep data the user changed while the request was in flight.
 * Points are settled last, outside the lock, and menu, gift certificate, geofence and user-data
 * syncs are queued as separate tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Internal;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.CacheFolder;
using BackendLibrary.LogFolder;
using BackendLibrary.SocialNetworks;
using TorriDor;
using TorriDor.Modules.DigitalOrdering.Tasks;

namespace BackendLibrary.Backend.TasksFolder {
    /// <summary>
    /// A Task named "SyncTask". IsNecessaryTask raises the retry count, may trigger an orders
    /// refresh and turns off background image scheduling.
    /// </summary>
    public class SyncTask : Task {
        /// <summary>
        /// Result of comparing local answers with those in the response. Server means the response
        /// has an answer the client lacks. Client means the client has an answer the server lacks,
        /// or the two differ. None means no difference was found or the check could not run.
        /// </summary>
        private enum QuestionChangesTypes {
            Server,
            Client,
            None
        }

        /// <summary>
        /// Optional callback run after the response is applied and Model.Lock is released. When it
        /// is null, nothing runs.
        /// </summary>
        private readonly Action _continuationAction;
        /// <summary>
        /// Values captured at the start of ExecuteTask. ApplyResponseToModel compares them with the
        /// live model to spot edits made while the request was in flight.
        /// </summary>
        private bool _isSubscriptionToPushChangedAtSyncStart;
        private int _feedbackRecordsCountAtSyncStart;
        private int _promoCodeAtSyncStart;

        /// <summary>
        /// isNecessaryTask goes to the base Task and later sets the retry count, the orders refresh
        /// and whether image loads are queued.
        /// </summary>
        public SyncTask(bool isNecessaryTask = false, Action continuationAction = null)
            : base("SyncTask", isNecessaryTask) {
            this._continuationAction = continuationAction;
        }

        public override void ExecuteTask() {
            // Set first, then cleared before the points step and again in the catch block, so
            // other code can see that a sync is running.
            Engine.IsSyncProcessing = true;
            try {
                // The values are recorded before the request is built, so an edit made during the
                // round trip shows up as a difference when the response is applied.
                this._isSubscriptionToPushChangedAtSyncStart =
                    Engine.Instance.Model.IsSubscriptionToPushChanged;
                this._feedbackRecordsCountAtSyncStart =
                    Engine.Instance.Model.FeedbackRecords.Count;
                this._promoCodeAtSyncStart = Engine.Instance.Model.EnteredPromoCode;

                var request = "";
                // The request is built while holding Model.Lock, so no other locked model change
                // can happen in the middle of it.
                lock (Model.Lock) {
                    var syncRequest = new SyncRequest();
                    request = syncRequest.GenerateRequestAndCatchExceptions();
                }

                // A null, empty or whitespace request ends the sync through the catch block below,
                // which resets the sync flags.
                if (string.IsNullOrWhiteSpace(request)) {
                    throw new LpEmptyRequestException();
                }

                // Necessary syncs are tried up to 3 times, others once.
                var repeatCount = this.IsNecessaryTask ? 3 : 1;
                // .Result blocks this thread until the post finishes. A failure in the request is
                // thrown here wrapped in an AggregateException and reaches the catch block.
                var response =
                    ServerRequester.SendPostRequest(request, "sync", repeatCount, null, false, true)
                        .Result;

                // If the dispatcher reports no free thread, the response is dropped and the method
                // returns without applying it.
                if (!TaskDispatcher.Instance().IsThreadAvailable()) {
                    return;
                }

                if (string.IsNullOrWhiteSpace(response)) {
                    throw new LpNoResponseException();
                }

                var syncResponse = new SyncResponse(response);

                // Applying the response, setting the timestamp and queuing the save all happen
                // under one lock. Other holders of Model.Lock therefore never see a half-applied
                // response.
                lock (Model.Lock) {
                    var hasChanges = this.ApplyResponseToModel(syncResponse);
                    Engine.Instance.Model.LastSyncTimestamp = LpDateTime.Now;
                    Engine.ScheduleSaveModelImmediately();
                    LpBackend.Instance.Frontend.UpdatePoints();

                    // The main screen is redrawn only when ApplyResponseToModel reports a change
                    // in points, cards, sections, features or balances.
                    if (hasChanges) {
                        LpBackend.Instance.Frontend.UpdateMainScreen(true);
                    }
                }

                // Runs outside the lock and after the model update, so the callback sees the
                // applied response and can take Model.Lock itself.
                if (this._continuationAction != null) {
                    this._continuationAction();
                }

                // Orders are refreshed only when the menu card is a digital-ordering card. Even
                // then, the sync must be necessary or there must be existing orders.
                if (LpBackend.Instance.GetShowMenuCard() != null &&
                    LpBackend.Instance.GetShowMenuCard().IsDigitalOrdering) {
                    if (IsNecessaryTask ||
                        (Engine.Instance.DOEngine != null && Engine.Instance.DOEngine.Orders != null &&
                         Engine.Instance.DOEngine.Orders.Count > 0)) {
                        new UpdateOrdersTask().Execute(0, 1);
                    }
                }

                // The flag is cleared before points are applied. SafeApplyPointsAmount then adds
                // PointsSyncDelta.
                Engine.IsSyncProcessing = false;
                SafeApplyPointsAmount(syncResponse.PointsAmount);
            } catch {
                // On any failure the stored delta is dropped and the flag cleared, then the
                // exception is rethrown to the caller.
                Engine.PointsSyncDelta = 0; // failed, clear
                Engine.IsSyncProcessing = false;
                throw;
            }
        }

        /// <summary>
        /// The server amount plus Engine.PointsSyncDelta becomes the model amount. For example, if
        /// the server sends 100 and the delta is -20, 80 is stored. A warning is logged if the
        /// model held anything other than 80, but 80 is stored either way. The delta is then reset
        /// to 0. This runs without Model.Lock.
        /// </summary>
        private void SafeApplyPointsAmount(int pointsAmount) {
            var newAmount = pointsAmount + Engine.PointsSyncDelta;

            if (newAmount != Engine.Instance.Model.GetPointsAmount()) {
                LpLogger.LOG_W("Warning: possible negative points amount! Sync: " + pointsAmount + " | current: " +
                               Engine.Instance.Model.GetPointsAmount() + " | " + Engine.PointsSyncDelta);
            }

            Engine.PointsSyncDelta = 0;
            Engine.Instance.Model.SetPointsAmount(newAmount);
            LpBackend.Instance.Frontend.UpdatePoints();
        }


        /// <summary>
        /// Writes the parsed response into the model field by field and queues follow-up tasks; the
        /// caller holds Model.Lock. Returns true when points differ from the server, any card or
        /// section change arrived, the feature set changed, or balances arrived.
        /// </summary>
        private bool ApplyResponseToModel(SyncResponse response) {
            Model model = Engine.Instance.Model;

            // Server time goes to EngineUtils.CorrectTime before anything else is applied.
            EngineUtils.CorrectTime(response.CurrentServerTimestamp);

            // ApplyWipe returns true only when the model file or the whole cache was wiped. In
            // that case the restart message is shown and nothing else in the response is applied.
            // Wipes of only the keychain, logs or images fall through and the rest is applied.
            if (response.Wipe != Wipe.Unknown && SyncTask.ApplyWipe(response.Wipe)) {
                FailEventsHandler.OnWipeWithRestartMessage();
                return false;
            }

            model.LogLevel = response.LogLevel;
            LpLogger.MinLevelToServer = (int) response.LogLevel;

            // Sorting first matters because SequenceEqual below depends on order. Without it, the
            // same servers in a different order would count as a change.
            if (response.ImageServers != null) {
                response.ImageServers.Sort(ImageServer.PriorityComparator);
            }

            // The current image server is reset when none is selected, the response has no list,
            // or the sorted list differs from the stored one. It then becomes the highest-priority
            // entry, index 0. A null or empty list is stored but leaves the current server as it
            // was.
            var needToResetCurrentImageServer = Engine.CurrentImageServer == null ||
                                                response.ImageServers == null ||
                                                !Engine.Instance.Model.ImageServers.SequenceEqual(
                                                    response.ImageServers);
            Engine.Instance.Model.ImageServers = response.ImageServers;
            if (needToResetCurrentImageServer && Engine.Instance.Model.ImageServers != null &&
                Engine.Instance.Model.ImageServers.Count > 0) {
                Engine.CurrentImageServer = Engine.Instance.Model.ImageServers[0];
            }

            Engine.Instance.Model.PPServerAddress = response.PPServer;
            Engine.Instance.Model.PPServerGateMinAmount = response.PPServerGateMinAmount;
            Engine.Instance.Model.UserDataServerAddress = response.UserDataServerAddress;
            Engine.Instance.Model.UserDataLastEditTimestamp = response.UserDataLastEditTimestamp;

            // Decides whose answers win. With no difference, all pending-send flags are cleared.
            // With a server-side difference, or a client-side one when no personal info is waiting
            // to be sent, the server's answers replace the local ones. A client-side difference
            // with unsent personal info leaves both the answers and the flags untouched.
            QuestionChangesTypes hasChangesInAnswers;
            hasChangesInAnswers = this.WereChangesInEnteredAnswers(response.EnteredAnswers);

            if (hasChangesInAnswers == QuestionChangesTypes.None) {
                Engine.Instance.Model.HasUnsentPersonalInfo = false;
                Engine.Instance.Model.NeedToSendUserDataInSync = false;
                Engine.Instance.Model.NeedToSendUserDataOnPisServer = false;
            } else if (hasChangesInAnswers != QuestionChangesTypes.Client ||
                       !Engine.Instance.Model.HasUnsentPersonalInfo) {
                Model.ApplyEnteredAnswers(response.EnteredAnswers);
                Engine.Instance.Model.NeedToSendUserDataInSync = false;
                Engine.Instance.Model.NeedToSendUserDataOnPisServer = false;

                // After taking the server's answers, a non-blank user data server address sets the
                // flag and queues SendUserDataTask at once.
                if (!string.IsNullOrWhiteSpace(Engine.Instance.Model.UserDataServerAddress)) {
                    Engine.Instance.Model.NeedToSendUserDataOnPisServer = true;
                    Engine.ScheduleTaskImmediately(new SendUserDataTask());
                }
            }

            // Push subscription, feedback and promo code follow the same rule. The server value is
            // accepted, or the pending local data cleared, only if the model still matches the
            // value recorded at sync start.
            if (model.IsSubscriptionToPushChanged == this._isSubscriptionToPushChangedAtSyncStart) {
                model.SubscriptionToPush = response.SubscriptionToPush;
                model.IsSubscriptionToPushChanged = false;
            } else {
                LpLogger.LOG_W("Subscription to push status was changed while sending sync. Correct value will be sent next time");
            }

            // Clearing assumes the records counted at start were sent in this request. If the
            // count changed, all records are kept for the next sync.
            if (model.FeedbackRecords.Count == this._feedbackRecordsCountAtSyncStart) {
                model.FeedbackRecords.Clear();
            } else {
                LpLogger.LOG_W("Feedback records was added while sending sync. They will be sent next time");
            }

            model.ApplyPendingResponses(response.PendingResponses);
            model.CanUseStartPresentNow = response.CanUseStartPresentNow;
            model.CantUseStartPresentReason = response.CantUseStartPresentReason;
            model.UserValidatedPresent = response.UserValidatedPresent;
            model.UserValidatedBonusCard = response.UserValidatedBonusCard;
            model.AskToLeaveMarketFeedback = response.AskToLeaveMarketFeedback;
            // Social posts are reset to an empty list on every applied sync.
            model.UserSocialPosts = new List<SocialPost>();
            // A null invite code in the response keeps the one already stored.
            if (response.InviteFriendPromoCode != null) {
                model.InviteFriendPromoCode = response.InviteFriendPromoCode;
            }

            bool hasChanges = false;
            // Checked before SafeApplyPointsAmount runs in ExecuteTask, so it compares the raw
            // server amount with the current model amount.
            if (model.GetPointsAmount() != response.PointsAmount) {
                hasChanges = true;
            }

            // Any non-empty balance list counts as a change, even if it matches the stored one. A
            // null list is stored as null.
            bool hasUnprocessedBalances = response.Balances != null && response.Balances.Count > 0;
            Engine.Instance.Model.Balances = response.Balances;

            bool cardsHaveChanged = this.ApplyCards(response, model);

            // Called after cards are applied, so the card lookups for message cards see the new
            // set of shown cards.
            SyncTask.ApplyMessages(response, model);

            bool haveSectionHaveChanged = SyncTask.ApplySections(response, model);

            // Only logs cards that have no section; it changes nothing. It runs after both cards
            // and sections are applied, so it checks the final state.
            SyncTask.CheckSectionsAndCards();

            // When the start-present id changes and that card is in the model, its preview is
            // loaded at high priority.
            if (model.StartPresentId != response.StartPresentId) {
                model.StartPresentId = response.StartPresentId;
                Card card = model.GetCard(model.StartPresentId);
                if (card != null) {
                    Engine.ScheduleHighPriorityLoadLpImage(card.PreviewImage);
                }
            }

            model.LastSyncTimestampServer = response.CurrentServerTimestamp;

            var promoCodeAtSyncFinish = model.EnteredPromoCode;
            // The promo code is cleared only if it is unchanged since sync start; otherwise the
            // new code stays for the next sync.
            if (this._promoCodeAtSyncStart == promoCodeAtSyncFinish) {
                model.ClearPromoCode();
            } else {
                LpLogger.LOG_W("New promo code entered by user while we were sending old promo code to server in sync request. New code (" + model.EnteredPromoCode + ") will be sent in next sync.");
            }

            model.PromoCodeEnabled = response.PromoCodeEnabled;
            model.TextToEnterPromoCode = response.TextToAskPromoCode;
            model.TextToAskPromoCode = response.TextDoYouHavePromoCode;

            bool isFeaturesChanged = false;
            // Two loops catch a difference in either direction, so added and removed features both
            // count. For example, stored {a, b} against response {b, c}: the first loop finds c
            // missing and sets the flag. A null list in the response leaves the stored features
            // and the flag as they are.
            if (response.Features != null) {
                foreach (string feature in response.Features) {
                    if (!model.Features.Contains(feature)) {
                        isFeaturesChanged = true;
                        break;
                    }
                }

                foreach (string feature in model.Features) {
                    if (!response.Features.Contains(feature)) {
                        isFeaturesChanged = true;
                        break;
                    }
                }

                model.Features = response.Features;
                LpLogger.LOG_D("Features updated.");
            }

            // The open-url trigger card id is reset to 0 on every applied sync.
            model.OpenUrlTriggerCardId = 0;
            model.LastOutletId = response.LastOutletId;

            if (response.NeedToUpdateTexts) {
                Engine.ScheduleUpdateTexts();
            }
            Engine.Instance.Model.NeedToUpdateProcesses = response.NeedToUpdateProcesses;

            // A partner info refresh is always paired with another queued sync.
            if (response.NeedToUpdatePartnerInfo) {
                Engine.ScheduleUpdatePartnerInfo();
                Engine.ScheduleSync();
            }

            if (response.NeedToUpdateMenu) {
                // WaitingForUpdateMenu is set before the menu task is queued. The task takes this
                // sync's IsNecessaryTask value.
                Engine.Instance.WaitingForUpdateMenu = true;
                Engine.ScheduleTaskImmediately(new SyncMenuTask(this.IsNecessaryTask));
            }

            if (response.NeedToUpdateGiftCertificates) {
                Engine.ScheduleTaskImmediately(new SyncGiftCertificatesTask(this.IsNecessaryTask));
            }

            if (response.NeedToUpdateGeozones) {
                Engine.ScheduleTaskImmediately(new SyncGeofencesTask());
            }

            Engine.Instance.MessageCenter.TryToShowNextMessage();

            // Necessary syncs skip background image scheduling, just as ApplyCards skips per-card
            // preview loads for them.
            if (!this.IsNecessaryTask) {
                Engine.ScheduleLoadMainScreenImages();
                Engine.ScheduleDownloadMissingHighPriorityImagesInBackground();
            }

            if (response.UpdateInfo != null) {
                Engine.OnPoliteUpdateCame(response.UpdateInfo);
            }

            Engine.Instance.Model.PhoneConfirmation = response.PhoneConfirmation;
            Engine.Instance.Model.TimeZoneOffset = response.TimeZoneOffset;

            // LogServer is overwritten only by a non-blank value, while the fields just above are
            // copied even when null.
            if (!string.IsNullOrWhiteSpace(response.LogServer)) {
                Engine.Instance.Model.LogServer = response.LogServer;
            }

            return hasChanges || cardsHaveChanged || haveSectionHaveChanged || isFeaturesChanged || hasUnprocessedBalances;
        }

        /// <summary>
        /// Walks the model's partner questions and stops at the first difference from the
        /// response's answers. clientAnswer is the entry from the list passed in;
        /// question.EnteredAnswer is the model's own answer. Questions present only in the response
        /// are not checked. Any exception, including one from a null answer list, is logged and
        /// returns None.
        /// </summary>
        private QuestionChangesTypes WereChangesInEnteredAnswers(List<EnteredAnswer> enteredAnswers) {
            try {
                if(Engine.Instance.Model.PartnerInfo == null || Engine.Instance.Model.PartnerInfo.Questions == null)
                    return QuestionChangesTypes.None;

                foreach(var question in Engine.Instance.Model.PartnerInfo.Questions) {
                    var clientAnswer = enteredAnswers.FirstOrDefault(enteredAnswer => enteredAnswer.QuestionId == question.Id);

                    // A local answer with no matching entry in the response means the client is
                    // ahead.
                    if(clientAnswer == null && question.EnteredAnswer != null) {
                        LpLogger.LOG_I("no answer from server on this question but client has: " + question.EnteredAnswer.Value);
                        return QuestionChangesTypes.Client;
                    }

                    if(clientAnswer != null && question.EnteredAnswer == null) {
                        LpLogger.LOG_I("new answer from server on this question but client not have it: " + clientAnswer.Value);
                        return QuestionChangesTypes.Server;
                    }

                    if(clientAnswer != null && question.EnteredAnswer != null) {
                        // Date answers are compared as parsed DateTime values, so two strings in
                        // different formats for the same moment count as equal. If either fails to
                        // parse, the code falls through to the string comparison below.
                        if(clientAnswer.Type == QuestionType.Date) {
                            DateTime clientDate, serverDate;

                            if(DateTime.TryParse(clientAnswer.Value.ToString(), out clientDate) && DateTime.TryParse(question.EnteredAnswer.Value.ToString(), out serverDate)) {
                                if(clientDate == serverDate)
                                    continue;

                                LpLogger.LOG_I("compare two dates failed: " + clientAnswer.Value + " " + question.EnteredAnswer.Value);
                                return QuestionChangesTypes.Client;
                            }

                            LpLogger.LOG_I("failed parse dates: " + clientAnswer.Value + " " + question.EnteredAnswer.Value);
                        }

                        // Values are compared through ToString, so any two objects with the same
                        // text count as the same answer.
                        if(clientAnswer.Value.ToString() != question.EnteredAnswer.Value.ToString()) {
                            LpLogger.LOG_I("compare two answers failed: " + clientAnswer.Value + " " + question.EnteredAnswer.Value);
                            return QuestionChangesTypes.Client;
                        }
                    }
                }

                return QuestionChangesTypes.None;
            } catch(Exception exc) {
                LpLogger.LOG_W("Strange thing in WereChangesInEnteredAnswers", exc);
            }

            return QuestionChangesTypes.None;
        }

        /// <summary>
        /// async void: the caller continues as soon as the first image load is awaited. Messages
        /// are then added to the model and message center only after all image loads finish,
        /// outside the caller's lock but under Model.Lock.
        /// </summary>
        private static async void ApplyMessages(SyncResponse response, Model model) {
            // Only ServerTextWithCard messages need a card; other messages are queued unchanged. A
            // message whose card cannot be opened is dropped. The card lookup holds Model.Lock
            // only briefly and releases it before awaiting, since C# does not allow await inside a
            // lock block.
            try {
            List<ServerMessage> messagesToAdd = new List<ServerMessage>();
            foreach (ServerMessage message in response.Messages) {
                if (message.LogicType == MessageLogicType.ServerTextWithCard) {
                    Card card;
                    lock (Model.Lock) {
                        if (!SyncTask.CanOpenCardFromMessage(message.CardId)) {
                            LpLogger.LOG_W(
                                "No card " + message.CardId +
                                " from message in model. Message will be ignored");
                            continue;
                        }

                        card = model.GetCard(message.CardId);
                        if (card is Coupon) {
                            (card as Coupon).WasUsedInMessageWithCard = true;
                        }
                    }

                    // card is null if GetCard finds nothing for an id that passed the menu check;
                    // such a message is added without loading an image. Otherwise the preview is
                    // taken from the cache, or downloaded, before the message is queued.
                    if (card != null) {
                        if (ImagesCache.ImageExists(card.PreviewImage)) {
                            LpLogger.LOG_I("[MSG_WITH_CARD] Load card image from cache");
                            await System.Threading.Tasks.Task.Run(async () => {
                                await new LoadImagesFromCacheTask(card.PreviewImage).DoTaskAndCatchExceptions();
                            });
                        } else {
                            LpLogger.LOG_I("[MSG_WITH_CARD] Load card image from imageserver");
                            await System.Threading.Tasks.Task.Run(async () => {
                                await new DownloadImageFromInetTask(card.PreviewImage).DoTaskAndCatchExceptions();
                            });
                        }

                        LpLogger.LOG_I("[MSG_WITH_CARD] Image is loaded");
                    }
                }
                messagesToAdd.Add(message);
            }

            // All collected messages are added in one locked step. An exception before this point
            // drops the whole batch, and the catch below logs it.
            lock (Model.Lock) {
                foreach (ServerMessage message in messagesToAdd) {
                    model.Messages.Add(message);
                }

                Engine.Instance.MessageCenter.AddMessages(messagesToAdd);
            }
            } catch (Exception exc) {
                LpLogger.LOG_W("Failed to apply messages from sync", exc);
            }
        }

        /// <summary>
        /// Applies each change list in a fixed order: hidden add, remove, update, hidden-to-shown,
        /// then shown add, remove, update, shown-to-hidden. Any entry in any list counts as a
        /// change.
        /// </summary>
        private bool ApplyCards(SyncResponse response, Model model) {
            bool hasChanges = false;

            LpLogger.LOG_D("Applying cards to model");

            foreach (Card hiddenCard in response.HiddenAddCards) {
                model.AddCardToHidden(hiddenCard);
                hasChanges = true;
            }

            foreach (Card hiddenCard in response.HiddenRemoveCards) {
                model.RemoveCardFromHidden(hiddenCard.Id);
                hasChanges = true;
            }

            foreach (Card hiddenCard in response.HiddenUpdateCards) {
                model.UpdateCardInHidden(hiddenCard);
                hasChanges = true;
            }

            foreach (Card card in response.FromHiddenToShownCards) {
                model.MoveCardFromHiddenToShown(card);
                hasChanges = true;
            }

            // New shown cards get a high-priority preview load unless this is a necessary sync.
            foreach (Card shownCard in response.ShownAddCards) {
                model.AddCardToShown(shownCard);
                if (!this.IsNecessaryTask) {
                    Engine.ScheduleHighPriorityLoadLpImage(shownCard.PreviewImage);
                }

                hasChanges = true;
            }

            foreach (Card shownCard in response.ShownRemoveCards) {
                model.RemoveCardFromShown(shownCard.Id);
                hasChanges = true;
            }

            foreach (Card shownCard in response.ShownUpdateCards) {
                model.UpdateCardInShown(shownCard);
                hasChanges = true;
            }

            foreach (Card card in response.FromShownToHiddenCards) {
                model.MoveCardFromShownToHidden(card);
                hasChanges = true;
            }

            // The non-short-circuit | makes all three setters run even when an earlier operand is
            // already true.
            return hasChanges | model.SetBonusCard(response.BonusCard) | model.SetDiscountCard(response.DiscountCard) |
                   model.SetPayWithPointsCard(response.PayWithPointsCard);
        }

        /// <summary>
        /// Sets the section ids, then removes, adds and updates sections in that order, and
        /// re-sorts. Returns true when any of the three lists has an entry.
        /// </summary>
        private static bool ApplySections(SyncResponse response, Model model) {
            bool hasChanges = false;
            LpLogger.LOG_D("Applying sections to model");

            model.WindowsPhoneFixedSectionId = response.WindowsPhoneFixedSectionId;
            model.OffersSectionId = response.OffersSectionId;
            model.PresentsSecionId = response.PresentsSecionId;

            foreach (Section section in response.SectionsToRemove) {
                model.RemoveSection(section.Id);
                hasChanges = true;
            }

            foreach (Section section in response.SectionsToAdd) {
                model.AddSection(section);
                hasChanges = true;
            }

            foreach (Section section in response.SectionsToUpdate) {
                model.UpdateSection(section);
                hasChanges = true;
            }

            // Sorting runs even when no section changed.
            model.SortSections();

            return hasChanges;
        }

        public static void CheckSectionsAndCards() {
            foreach (Card card in Engine.Instance.Model.AllCards) {
                if (Section.GetSectionById(card.SectionId) == null) {
                    LpLogger.LOG_E("No section for card: " + card);
                }
            }
        }

        /// <summary>
        /// Each flag in the wipe mask triggers its own DeleteFilesInCache call, which picks one
        /// target by argument position, so several flags can apply at once. Returns true only when
        /// Model or All is included, which tells the caller the model file is gone.
        /// </summary>
        public static bool ApplyWipe(Wipe wipe) {
            bool modelHasChanged = false;

            if ((wipe & Wipe.Keychain) == Wipe.Keychain) {
                FailEventsHandler.DeleteFilesInCache(false, false, false, false, false, false, true);
                LpLogger.LOG_W("wipe-keychain came. Keychain will be deleted.");
            }

            if ((wipe & Wipe.Logs) == Wipe.Logs) {
                FailEventsHandler.DeleteFilesInCache(false, false, false, true, false, false, false);
                LpLogger.LOG_W("wipe-logs came. Logs and blackbox deleted.");
            }

            if ((wipe & Wipe.Model) == Wipe.Model) {
                FailEventsHandler.DeleteFilesInCache(true, false, false, false, false, false, false);
                LpLogger.LOG_W("wipe-model came. Model file deleted.");
                modelHasChanged = true;
            }

            if ((wipe & Wipe.CardsImages) == Wipe.CardsImages) {
                FailEventsHandler.DeleteFilesInCache(false, true, false, false, false, false, false);
                LpLogger.LOG_W("wipe-cards-images came. All previews & big-card-images deleted. We will redownload them.");
            }

            if ((wipe & Wipe.SectionsImages) == Wipe.SectionsImages) {
                FailEventsHandler.DeleteFilesInCache(false, false, true, false, false, false, false);
                LpLogger.LOG_W("wipe-sections-images came. All images deleted.");
            }

            // Matches only when every bit of Wipe.All is set. It passes true for the first six
            // targets but false for the seventh, the one the Keychain branch uses, so All alone
            // leaves that target in place.
            if ((wipe & Wipe.All) == Wipe.All) {
                FailEventsHandler.DeleteFilesInCache(true, true, true, true, true, true, false);
                LpLogger.LOG_W("wipe-all came. All cache cleared.");
                modelHasChanged = true;
            }
            return modelHasChanged;
        }

        /// <summary>
        /// A card can open from a message if it is among the shown cards, or if the menu has an
        /// entry with that id whose MenuCardType is not MenuItem. Hidden cards do not qualify.
        /// </summary>
        private static bool CanOpenCardFromMessage(int cardId) {
            if (Engine.Instance.Model.GetCardFromShown(cardId) != null) {
                return true;
            }

            if (Engine.Instance.Model.Menu != null &&
                Engine.Instance.Model.Menu.FindMenuItemById(cardId) != null &&
                Engine.Instance.Model.Menu.FindMenuItemById(cardId).MenuCardType != MenuCardType.MenuItem) {
                return true;
            }

            return false;
        }
    }
}
