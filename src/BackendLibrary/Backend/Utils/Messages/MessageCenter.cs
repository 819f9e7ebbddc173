/*
 * Messages enter a locked queue through AddMessage or AddMessages, and every add calls
 * TryToShowNextMessage. That method drops expired entries, picks the first message allowed right
 * now, marks it current, and then asks the frontend to build and show a platform dialog outside
 * the lock. The frontend reports back through OnMessageStartShowing and OnMessageEndShowing. The
 * end call runs Finish, which moves the message into a bounded recent list and clears the showing
 * state; for server messages it also deletes the stored copy from the model and schedules a save.
 * The next message is then tried. IsMessageShowing and _currentMessage are the shared state that
 * keeps a second dialog from opening while one is up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.Utils.Messages
{
    /// <summary>
    /// Queue of the dialogs of the application: one message shows at a time, in the order they
    /// came. Server messages wait while a validation screen is on the screen and while the
    /// application is still loading; the application's own messages do not.
    /// </summary>
    public class MessageCenter
    {
        /// <summary>
        /// Finished messages are kept here so GetMessageById still finds them after they leave the
        /// queue; the 21st one pushes out the oldest.
        /// </summary>
        private const int RecentMessagesCount = 20;

        /// <summary>
        /// Guards _queue, _recent, _currentMessage and the showing flag. C# locks are reentrant, so
        /// OnMessageStartShowing can call GetMessageById while already holding this lock.
        /// </summary>
        private readonly object _lock = new object();
        private readonly List<Message> _queue = new List<Message>();
        private readonly List<Message> _recent = new List<Message>();
        private Message _currentMessage;

        /// <summary>
        /// While true, TryToShowNextMessage returns at once without touching the queue.
        /// </summary>
        public bool IsMessageShowing { get; set; }

        public Message CurrentMessage
        {
            get { return _currentMessage; }
        }

        public void AddMessage(Message message)
        {
            if (message == null)
            {
                return;
            }
            lock (_lock)
            {
                // Application messages are not checked for duplicate Ids, unlike server messages
                // in AddMessages.
                _queue.Add(message);
            }
            TryToShowNextMessage();
        }

        public void AddMessages(List<ServerMessage> messages)
        {
            if (messages == null || messages.Count == 0)
            {
                return;
            }
            lock (_lock)
            {
                foreach (var message in messages)
                {
                    // Ids are compared only against the queue, which still holds the message on
                    // screen until Finish. A repeat of a queued or showing message, including a
                    // second copy inside the same list, is dropped. A message that has already
                    // finished and sits only in _recent is queued again.
                    if (message != null && _queue.All(queued => queued.Id != message.Id))
                    {
                        _queue.Add(message);
                    }
                }
            }
            TryToShowNextMessage();
        }

        public Message GetMessageById(long id)
        {
            lock (_lock)
            {
                // The current message is normally still in the queue as well. Checking it first
                // still finds it if it has been removed from the queue.
                if (_currentMessage != null && _currentMessage.Id == id)
                {
                    return _currentMessage;
                }
                return _queue.FirstOrDefault(message => message.Id == id) ?? _recent.FirstOrDefault(message => message.Id == id);
            }
        }

        public void OnMessageStartShowing(long id)
        {
            lock (_lock)
            {
                var message = GetMessageById(id);
                if (message != null)
                {
                    // An unknown id leaves _currentMessage as it was, but the flag is still set,
                    // so the queue stays blocked until an end call clears it.
                    _currentMessage = message;
                }
                IsMessageShowing = true;
            }
        }

        /// <summary>
        /// The dialog is gone (whatever closed it): the message leaves the queue and the next one
        /// may show.
        /// </summary>
        public void OnMessageEndShowing(long id)
        {
            var message = GetMessageById(id);
            if (message != null)
            {
                Finish(message);
            }
            else
            {
                // Nothing is found, so only the flag is cleared and _currentMessage keeps its old
                // value.
                IsMessageShowing = false;
            }
            TryToShowNextMessage();
        }

        internal void Finish(Message message)
        {
            lock (_lock)
            {
                _queue.RemoveAll(queued => queued.Id == message.Id);
                // Removing before adding keeps one entry per Id and moves a message that is
                // finished again to the newest end.
                _recent.RemoveAll(recent => recent.Id == message.Id);
                _recent.Add(message);
                // Example: with 20 stored, the next add makes Count 21, so index 0, the oldest
                // entry, is removed.
                if (_recent.Count > RecentMessagesCount)
                {
                    _recent.RemoveAt(0);
                }
                // Finishing a message that is not the current one leaves the showing state
                // untouched, so a dialog on screen is not unblocked by mistake.
                if (_currentMessage == null || _currentMessage.Id == message.Id)
                {
                    _currentMessage = null;
                    IsMessageShowing = false;
                }
            }
            // The model is changed after _lock is released and under Model.Lock, so this method
            // never holds both locks at once.
            if (message is ServerMessage && Engine.Instance != null && Engine.Instance.Model != null)
            {
                lock (Model.Lock)
                {
                    Engine.Instance.Model.Messages.RemoveAll(stored => stored.Id == message.Id);
                }
                Engine.ScheduleSaveModelImmediately();
            }
        }

        private bool CanShowServerMessages()
        {
            return !Engine.IsOnValidationScreen && !Engine.IsInitialLoading();
        }

        public void TryToShowNextMessage()
        {
            Message next;
            lock (_lock)
            {
                if (IsMessageShowing || _queue.Count == 0)
                {
                    return;
                }
                // Expired messages are pruned only here, when nothing is showing and the queue is
                // not empty.
                _queue.RemoveAll(message => message.IsExpired());
                var serverMessagesAllowed = CanShowServerMessages();
                // Queue order is kept. While server messages are blocked, the first application
                // message is taken ahead of them, and the server messages keep their places.
                next = _queue.FirstOrDefault(message => !(message is ServerMessage) || serverMessagesAllowed);
                if (next == null)
                {
                    return;
                }
                // If the frontend refuses now, nothing changes and the message stays first; the
                // next add or end call tries again.
                if (LpBackend.Instance == null || LpBackend.Instance.Frontend == null || !LpBackend.Instance.Frontend.CanShowDialogNow())
                {
                    return;
                }
                // The flag and the current message are set under the lock before the dialog is
                // built outside it, so a concurrent call sees the flag and returns.
                IsMessageShowing = true;
                _currentMessage = next;
            }

            try
            {
                var platformMessage = CreatePlatformMessage(next);
                // A null dialog comes from an unsupported visual type for this message class or
                // from the frontend itself. The message is finished, and the next one is tried
                // straight away.
                if (platformMessage == null)
                {
                    LpLogger.LOG_W("Frontend cannot show " + next);
                    Finish(next);
                    TryToShowNextMessage();
                    return;
                }
                next.PlatformMessage = platformMessage;
                platformMessage.ShowMessage();
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("Cant show message " + next, e);
                lock (_lock)
                {
                    // The message is still in the queue, so the next attempt picks it again.
                    _currentMessage = null;
                    IsMessageShowing = false;
                }
            }
        }

        private static IMessage CreatePlatformMessage(Message message)
        {
            var frontend = LpBackend.Instance.Frontend;
            switch (message.VisualType)
            {
                case MessageVisualType.BadgePoints:
                    // BadgePoints with null or empty text gets the points-only dialog; any text
                    // gets the points-with-text dialog.
                    return string.IsNullOrEmpty(message.Text) ? frontend.CreatePointsOnlyMessage(message) : frontend.CreatePointsWithTextMessage(message);
                case MessageVisualType.MessageWithTextField:
                    return frontend.CreateMessageWithTextField(message);
                case MessageVisualType.MessageWithSelection:
                    return frontend.CreateMessageWithSelection(message);
                case MessageVisualType.MessageWithCheckBox:
                    return frontend.CreateMessageWithCheckBox(message);
                case MessageVisualType.MessageWithStarsAndTextField:
                    return frontend.CreateFeedbackMessage(message);
                case MessageVisualType.SmartSelectDistrictMessage:
                    return message is ApplicationMessage ? frontend.CreateSmartSelectDistrictMessage((ApplicationMessage) message) : null;
                case MessageVisualType.HtmlMessage:
                    return message is ApplicationMessage ? frontend.CreateHtmlMessage((ApplicationMessage) message) : null;
                default:
                    return frontend.CreatePlainTextMessage(message);
            }
        }
    }
}
