using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Threading;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.Utils.Messages
{
    /// <summary>
    /// A dialog waiting in the message center. VisualType decides which dialog the frontend
    /// builds, LogicType what the message is about. The frontend shows Title, Text and the buttons
    /// with a text, and calls OkButtonClicked / CancelButtonClicked / NeutralButtonClicked; the
    /// answers of dialogs with input are read back from PlatformMessage.
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class Message
    {
        public delegate void PositiveButtonClick();

        private static long _lastId = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;

        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public MessageLogicType LogicType { get; set; }

        [DataMember]
        public MessageVisualType VisualType { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public string PositiveButtonText { get; set; }

        [DataMember]
        public string NegativeButtonText { get; set; }

        [DataMember]
        public string NeutralButtonText { get; set; }

        /// <summary>
        /// Server time (ms) after which the message is not shown any more; 0 = never.
        /// </summary>
        [DataMember]
        public long ExpirationTimestamp { get; set; }

        /// <summary>
        /// Items of a selection dialog (Id is what GetSelectorAnswer reports).
        /// </summary>
        public List<Answer> Answers { get; set; }

        public string CheckBoxText { get; set; }

        public string Html { get; set; }

        /// <summary>
        /// Pre-filled value of the text field.
        /// </summary>
        public string DefaultTextFieldValue { get; set; }

        /// <summary>
        /// The dialog the frontend built for this message.
        /// </summary>
        public IMessage PlatformMessage { get; set; }

        private int _handled;

        protected Message()
        {
            Id = Interlocked.Increment(ref _lastId);
            VisualType = MessageVisualType.PlainTextMessage;
        }

        public bool IsExpired()
        {
            return ExpirationTimestamp > 0 && ExpirationTimestamp < LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow);
        }

        public void OkButtonClicked()
        {
            Handle(OnPositive);
        }

        public void CancelButtonClicked()
        {
            Handle(OnNegative);
        }

        public void NeutralButtonClicked()
        {
            Handle(OnNeutral);
        }

        /// <summary>
        /// A message answers one button only: the dialog leaves the center, the button's action
        /// runs, then the next message may show.
        /// </summary>
        private void Handle(Action action)
        {
            if (Interlocked.Exchange(ref _handled, 1) == 1)
            {
                return;
            }
            var center = Engine.Instance.MessageCenter;
            center.Finish(this);
            try
            {
                action();
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("Message action failed: " + LogicType, e);
            }
            center.TryToShowNextMessage();
        }

        protected abstract void OnPositive();

        protected abstract void OnNegative();

        protected virtual void OnNeutral()
        {
        }

        internal void ResetHandled()
        {
            Interlocked.Exchange(ref _handled, 0);
        }

        protected string GetTextFieldAnswer()
        {
            var withTextField = PlatformMessage as IMessageWithTextField;
            return withTextField != null ? withTextField.GetTextFieldAnswer() : null;
        }

        /// <summary>
        /// The first checked id of a selection dialog ("id,checked;id,checked"), or -1.
        /// </summary>
        protected int GetSelectedAnswerId()
        {
            var selection = PlatformMessage as IMessageSelectAnswer;
            if (selection != null)
            {
                var answer = selection.GetSelectorAnswer();
                if (!string.IsNullOrEmpty(answer))
                {
                    foreach (var pair in answer.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries))
                    {
                        var parts = pair.Split(',');
                        int id;
                        if (parts.Length == 2 && parts[1].Trim() == "1" && int.TryParse(parts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                        {
                            return id;
                        }
                    }
                }
            }
            var smartSelect = PlatformMessage as ISmartSelectCityMessage;
            if (smartSelect != null)
            {
                int id;
                if (int.TryParse(smartSelect.GetSelectedAnswer(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                {
                    return id;
                }
            }
            return -1;
        }

        public override string ToString()
        {
            return GetType().Name + " (" + Id + ", " + LogicType + ", " + VisualType + ")";
        }
    }
}
