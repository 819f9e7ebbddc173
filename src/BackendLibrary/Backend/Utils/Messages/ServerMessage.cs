/*
 * Factories build server messages from sync data. Each starts in Create, which sets the logic
 * type, text, expiry and an OK button. It then adds the fields and button texts that logic type
 * needs and, for points and feedback, the visual type MessageCenter uses to choose the dialog.
 * DataMember properties travel with the stored model. Pressing the positive button runs
 * OnPositive, which dispatches on LogicType to the backend. Feedback reads stars, comment and
 * outlet from the platform dialog that MessageCenter attaches to the message before showing it.
 */
using System;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.Utils.Messages
{
    /// <summary>
    /// A message the server sent with a sync. What its buttons do follows from its LogicType, so
    /// it is kept in the model until the client has answered it.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ServerMessage : Message
    {
        [DataMember]
        public int Points { get; set; }

        [DataMember]
        public string PointsString { get; set; }

        /// <summary>
        /// Read only for ServerTextWithCard, in OnPositive.
        /// </summary>
        [DataMember]
        public int CardId { get; set; }

        [DataMember]
        public string Url { get; set; }

        [DataMember]
        public string Phone { get; set; }

        /// <summary>
        /// Used only by the feedback form; it is passed unchanged to the backend on submit.
        /// </summary>
        [DataMember]
        public FeedbackType FeedbackType { get; set; }

        [DataMember]
        public int ClientCouponId { get; set; }

        [DataMember]
        public int OrderId { get; set; }

        [DataMember]
        public int SalesOutletId { get; set; }

        public ServerMessage()
        {
            // DataContract deserialization does not run constructors, so this default applies only
            // to messages created in code.
            FeedbackType = FeedbackType.None;
        }

        private static ServerMessage Create(MessageLogicType logicType, string text, long expirationTimestamp)
        {
            // Every factory starts from an OK positive button and no negative text. Those that
            // need other labels overwrite them afterwards.
            return new ServerMessage
            {
                LogicType = logicType,
                Text = text,
                ExpirationTimestamp = expirationTimestamp,
                PositiveButtonText = I18N.OK
            };
        }

        public static ServerMessage CreateTextOnly(string text, long expirationTimestamp)
        {
            return Create(MessageLogicType.ServerTextOnly, text, expirationTimestamp);
        }

        public static ServerMessage CreateTextWithPoints(string text, int points, string pointsString, long expirationTimestamp)
        {
            var message = Create(MessageLogicType.ServerTextWithPoints, text, expirationTimestamp);
            message.Points = points;
            message.PointsString = pointsString;
            // BadgePoints with non-empty text makes MessageCenter use the points-with-text dialog.
            message.VisualType = MessageVisualType.BadgePoints;
            return message;
        }

        /// <summary>
        /// "More" opens the card the message is about.
        /// </summary>
        public static System.Threading.Tasks.Task<ServerMessage> CreateTextWithCard(string text, int cardId, long expirationTimestamp)
        {
            var message = Create(MessageLogicType.ServerTextWithCard, text, expirationTimestamp);
            message.CardId = cardId;
            message.PositiveButtonText = I18N.MORE_INFO;
            message.NegativeButtonText = I18N.CLOSE;
            return System.Threading.Tasks.Task.FromResult(message);
        }

        public static ServerMessage CreateOpenUrl(string text, string url, string buttonText, long expirationTimestamp)
        {
            var message = Create(MessageLogicType.ServerOpenUrl, text, expirationTimestamp);
            message.Url = url;
            // A null or empty button text falls back to the localized GO label.
            message.PositiveButtonText = string.IsNullOrEmpty(buttonText) ? I18N.GO : buttonText;
            message.NegativeButtonText = I18N.CLOSE;
            return message;
        }

        public static ServerMessage CreateMakeCall(string text, string phone, long expirationTimestamp)
        {
            var message = Create(MessageLogicType.ServerMakeCall, text, expirationTimestamp);
            message.Phone = phone;
            message.PositiveButtonText = I18N.CALL;
            message.NegativeButtonText = I18N.CLOSE;
            return message;
        }

        public static ServerMessage CreatePointsOnly(int points, string pointsString, long expirationTimestamp)
        {
            // The empty text, together with BadgePoints, makes MessageCenter pick the points-only
            // dialog.
            var message = Create(MessageLogicType.ServerPointsOnly, "", expirationTimestamp);
            message.Points = points;
            message.PointsString = pointsString;
            message.VisualType = MessageVisualType.BadgePoints;
            return message;
        }

        /// <summary>
        /// Stars, a comment and the outlet; the answer becomes a feedback record of the next sync.
        /// </summary>
        public static ServerMessage CreateFeedbackForm(FeedbackType type, string text, long expirationTimestamp, int clientCouponId, int orderId, int salesOutletId)
        {
            var message = Create(MessageLogicType.LeaveFeedbackAfterBonusCardValidation, text, expirationTimestamp);
            message.FeedbackType = type;
            message.ClientCouponId = clientCouponId;
            message.OrderId = orderId;
            message.SalesOutletId = salesOutletId;
            message.VisualType = MessageVisualType.MessageWithStarsAndTextField;
            message.PositiveButtonText = I18N.SUBMIT;
            message.NegativeButtonText = I18N.LEAVE_FEEDBACK_NOT_THIS_TIME;
            return message;
        }

        protected override void OnPositive()
        {
            // ServerTextOnly, ServerTextWithPoints and ServerPointsOnly have no case here, so
            // their positive button only closes the dialog.
            switch (LogicType)
            {
                case MessageLogicType.ServerTextWithCard:
                    LpBackend.Instance.OnClickedCardOnMainScreen(CardId);
                    break;
                case MessageLogicType.ServerOpenUrl:
                    LpBackend.Instance.OpenUrl(Url, false);
                    break;
                case MessageLogicType.ServerMakeCall:
                    // The phone value is passed to the frontend as it is, with no check.
                    LpBackend.Instance.Frontend.MakeCall(Phone);
                    break;
                case MessageLogicType.LeaveFeedbackAfterBonusCardValidation:
                    SubmitFeedback();
                    break;
            }
        }

        /// <summary>
        /// Nothing happens beyond closing; the queue and the model are updated when MessageCenter
        /// hears the dialog ended.
        /// </summary>
        protected override void OnNegative()
        {
        }

        private void SubmitFeedback()
        {
            // PlatformMessage is set by MessageCenter just before the dialog shows. If it is not a
            // stars-and-text dialog, nothing is submitted.
            var feedback = PlatformMessage as IMessageWithStarsAndTextField;
            if (feedback == null)
            {
                return;
            }
            var grade = feedback.GetRatingNumber();
            var comment = feedback.GetTextFieldAnswer();
            // If ApplicationMessage.IsFeedbackAcceptable rejects the grade and comment, the method
            // returns without sending anything.
            if (!ApplicationMessage.IsFeedbackAcceptable(this, grade, comment))
            {
                return;
            }
            // A selected outlet above zero wins; otherwise the message's own outlet is used.
            // Example: selected 0 with SalesOutletId 15 sends 15.
            var outletId = feedback.GetSelectedOutletId();
            LpBackend.Instance.OnClickedSubmitButtonOnFeedbackMessagebox(comment, grade, FeedbackType, ClientCouponId, OrderId,
                outletId > 0 ? outletId : SalesOutletId);
        }
    }
}
