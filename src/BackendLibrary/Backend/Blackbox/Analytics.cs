/*
 * Records user actions as timestamped events tagged with the current session id, and forwards
 * named events to the frontend's analytics tracker. Every event method funnels into Record, which
 * appends to a lock-guarded list. An uploader drains that list in two steps: GetEvents takes a
 * snapshot, ToBlackbox turns it into JSON, and RemoveEvents drops exactly those instances
 * afterwards. Events recorded between the two calls stay queued. Tracker calls go through
 * GoogleAnalyticsEvents.Send, which logs any failure instead of throwing, so an analytics error
 * never interrupts the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.LogFolder;
using Newtonsoft.Json;

namespace BackendLibrary.Backend.Blackbox
{
    /// <summary>
    /// The blackbox: user actions are recorded with the current session and uploaded by
    /// SendAnalyticsTask; named events also go to the frontend's Google Analytics tracker.
    /// </summary>
    public class Analytics : IAnalytics
    {
        /// <summary>
        /// Tracker events that are reported to AppsFlyer as well.
        /// </summary>
        public static readonly List<string> AppsFlyerKeys = new List<string>
        {
            "REGISTRATION_COMPLETED",
            "POSITION_WAS_ADDED",
            "SUBMIT_ORDER",
            "ORDER_COMPLETED"
        };

        /// <summary>
        /// Every read and write of _events takes this lock. Recording and the
        /// GetEvents/RemoveEvents pair can therefore run on different threads.
        /// </summary>
        private readonly object _eventsLock = new object();
        /// <summary>
        /// Not readonly because RemoveEvents swaps in a new filtered list instead of removing items
        /// in place.
        /// </summary>
        private List<AnalyticsEvent> _events = new List<AnalyticsEvent>();

        public GoogleAnalyticsEvents GoogleAnalytics { get; private set; }

        /// <summary>
        /// Its Id is copied into each event at record time. Only APPLICATION_OPENED replaces it,
        /// and only once the session has ended.
        /// </summary>
        public AnalyticsSession CurrentAnalyticsSession { get; private set; }

        public Analytics()
        {
            GoogleAnalytics = new GoogleAnalyticsEvents();
            CurrentAnalyticsSession = new AnalyticsSession();
        }

        #region Events

        /// <summary>
        /// A new session starts only if the current one has an end time. Repeated opens within a
        /// live session therefore share one session id.
        /// </summary>
        public void APPLICATION_OPENED()
        {
            if (CurrentAnalyticsSession.IsEnded)
            {
                CurrentAnalyticsSession = new AnalyticsSession();
            }
            Record("APPLICATION_OPENED");
        }

        public void APPLICATION_CLOSED()
        {
            Record("APPLICATION_CLOSED");
        }

        public void APPLICATION_PAUSED()
        {
            Record("APPLICATION_PAUSED");
        }

        public void APPLICATION_RESUMED()
        {
            Record("APPLICATION_RESUMED");
        }

        public void CARD_OPENED(AbstractCard card)
        {
            // A null card is recorded with card id 0 rather than failing. The card event methods
            // below do the same.
            Record("CARD_OPENED", new AnalyticsOption(AnalyticsOption.CardId, card == null ? 0 : card.Id));
        }

        public void OFFER_SHARE_BUTTON_PRESSED(AbstractCard card)
        {
            Record("OFFER_SHARE_BUTTON_PRESSED", new AnalyticsOption(AnalyticsOption.CardId, card == null ? 0 : card.Id));
        }

        public void CARD_OFFER_DETAILS_OPENED(AbstractCard card)
        {
            Record("CARD_OFFER_DETAILS_OPENED", new AnalyticsOption(AnalyticsOption.CardId, card == null ? 0 : card.Id));
        }

        public void CARD_OFFER_DETAILS_CLOSED(AbstractCard card)
        {
            Record("CARD_OFFER_DETAILS_CLOSED", new AnalyticsOption(AnalyticsOption.CardId, card == null ? 0 : card.Id));
        }

        public void CARD_VALIDATED(AbstractCard card)
        {
            Record("CARD_VALIDATED", new AnalyticsOption(AnalyticsOption.CardId, card == null ? 0 : card.Id));
        }

        public void CALL_PHONE_CLICKED(int cardId, int phoneId)
        {
            // Both ids are recorded as separate options. Their keys differ, so the dictionary
            // built in Record accepts them.
            Record("CALL_PHONE_CLICKED", new AnalyticsOption(AnalyticsOption.CardId, cardId), new AnalyticsOption("phone_id", phoneId));
        }

        public void OPEN_URL_CLICKED(int cardId, int urlId)
        {
            Record("OPEN_URL_CLICKED", new AnalyticsOption(AnalyticsOption.CardId, cardId), new AnalyticsOption("url_id", urlId));
        }

        public void MESSAGE_OPENED(MessageLogicType type, params AnalyticsOption[] options)
        {
            // The message type becomes the first option. The caller's options must not also use
            // the key "message_type", or Record's dictionary build throws.
            Record("MESSAGE_OPENED", Prepend(new AnalyticsOption("message_type", type.ToString()), options));
        }

        public void MESSAGE_CLOSED(MessageLogicType type, params AnalyticsOption[] options)
        {
            Record("MESSAGE_CLOSED", Prepend(new AnalyticsOption("message_type", type.ToString()), options));
        }

        public void MESSAGE_BUTTON_CLICKED(MessageLogicType type, string i18NIdentifier, params AnalyticsOption[] options)
        {
            // The nested Prepend calls give the option order message_type, button, then the
            // caller's options. For example, one extra option "x" yields [message_type, button,
            // x].
            Record("MESSAGE_BUTTON_CLICKED", Prepend(new AnalyticsOption("message_type", type.ToString()),
                Prepend(new AnalyticsOption("button", i18NIdentifier), options)));
        }

        public void BUTTON_PRESSED(ApplicationScreenType screen, string i18NIdentifier, params AnalyticsOption[] options)
        {
            Record("BUTTON_PRESSED", Prepend(new AnalyticsOption("screen", screen.ToString()),
                Prepend(new AnalyticsOption("button", i18NIdentifier), options)));
        }

        public void HINT_OPENED(HintType hint)
        {
            Record("HINT_OPENED", new AnalyticsOption("hint", hint.ToString()));
        }

        public void HINT_CLOSED(HintType hint)
        {
            Record("HINT_CLOSED", new AnalyticsOption("hint", hint.ToString()));
        }

        /// <summary>
        /// Recorded, and sent to the tracker with the first option's value as action and the
        /// second's as label (e.g. order id and sum).
        /// </summary>
        public void CUSTOM_EVENT(string eventKey, params AnalyticsOption[] options)
        {
            Record(eventKey, options);
            // Record already copes with a null array, but the local reads of Length below need a
            // real array.
            options = options ?? new AnalyticsOption[0];
            // Example: options ("order", 42) and ("sum", 1500) send the tracker the value "42" and
            // the label "1500". With no options, both are empty strings.
            var value = options.Length > 0 ? options[0].ValueString : "";
            var label = options.Length > 1 ? options[1].ValueString : "";
            GoogleAnalyticsEvents.Send(eventKey, value, label);
        }

        public void SET_VALUE(AnalyticsOption.AnalyticsValues type, int value)
        {
            // The event is recorded before the tracker call, so it stays in the blackbox even if
            // the tracker fails.
            Record("SET_VALUE", new AnalyticsOption("type", type.ToString()), new AnalyticsOption("value", value));
            try
            {
                // The enum's numeric value is passed to the tracker as the index of the value
                // being set.
                LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SetValue((int)type, value.ToString());
            }
            catch (Exception e)
            {
                // A tracker failure is only logged as a warning. The caller never sees it.
                LpLogger.LOG_W("Cannot set analytics value", e);
            }
        }

        #endregion

        /// <summary>
        /// The recorded events as blackbox text (a JSON array); the events are kept until
        /// RemoveEvents is called with the same list.
        /// </summary>
        public List<AnalyticsEvent> GetEvents()
        {
            lock (_eventsLock)
            {
                // The copy lets the caller iterate and serialize without holding the lock. It
                // holds the same event instances that RemoveEvents later matches.
                return new List<AnalyticsEvent>(_events);
            }
        }

        public void RemoveEvents(List<AnalyticsEvent> events)
        {
            lock (_eventsLock)
            {
                // AnalyticsEvent does not override Equals, so Except matches by reference and
                // removes only the instances handed out by GetEvents. Example: the list holds A
                // and B, GetEvents returns [A, B], C is recorded, and RemoveEvents([A, B]) leaves
                // [C].
                _events = _events.Except(events).ToList();
            }
        }

        public static string ToBlackbox(List<AnalyticsEvent> events)
        {
            // Newtonsoft writes each event's Timestamp, Session, Event and Options. An empty list
            // gives "[]".
            return JsonConvert.SerializeObject(events);
        }

        private void Record(string eventKey, params AnalyticsOption[] options)
        {
            // Session is read when the event is recorded, so an event keeps the id of the session
            // it happened in.
            var analyticsEvent = new AnalyticsEvent
            {
                Timestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now),
                Session = CurrentAnalyticsSession.Id,
                Event = eventKey,
                Options = (options ?? new AnalyticsOption[0]).ToDictionary(o => o.Key, o => o.ValueString)
            };
            lock (_eventsLock)
            {
                _events.Add(analyticsEvent);
            }
        }

        private static AnalyticsOption[] Prepend(AnalyticsOption first, AnalyticsOption[] options)
        {
            // Returns a new array with first at index 0 followed by the options. A null options
            // array yields just [first].
            return new[] { first }.Concat(options ?? new AnalyticsOption[0]).ToArray();
        }
    }

    /// <summary>
    /// One blackbox entry. Timestamp is in milliseconds from LpDateTime, and Options maps option
    /// keys to value strings.
    /// </summary>
    public class AnalyticsEvent
    {
        public long Timestamp { get; set; }
        public string Session { get; set; }
        public string Event { get; set; }
        public Dictionary<string, string> Options { get; set; }
    }

    /// <summary>
    /// One run of the app from opening to closing.
    /// </summary>
    public class AnalyticsSession
    {
        public string Id { get; private set; }
        public long StartTimestamp { get; private set; }
        public long EndTimestamp { get; private set; }

        public bool IsEnded
        {
            // Zero serves as the marker for "not ended". EndSession sets it to the current time in
            // milliseconds.
            get { return EndTimestamp != 0; }
        }

        public AnalyticsSession()
        {
            // The "N" format gives 32 hex digits without hyphens.
            Id = Guid.NewGuid().ToString("N");
            StartTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
        }

        public void EndSession()
        {
            // Only the first call stamps an end time. Later calls keep the original EndTimestamp.
            if (!IsEnded)
            {
                EndTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
            }
        }
    }

    /// <summary>
    /// Named events sent to the frontend's Google Analytics tracker.
    /// </summary>
    public class GoogleAnalyticsEvents
    {
        /// <summary>
        /// Shared event key for all payment-processing steps; the step name goes in the value.
        /// </summary>
        private const string PaymentProcessing = "PAYMENT_PROCESSING";

        public void PAYMENT_PROCESSING_ON_ERROR(string error)
        {
            // The error text is sent as the label, next to the ON_ERROR value.
            Send(PaymentProcessing, "ON_ERROR", error);
        }

        public void PAYMENT_PROCESSING_SUCCESSFUL_PAYMENT()
        {
            Send(PaymentProcessing, "SUCCESSFUL_PAYMENT");
        }

        public void PAYMENT_PROCESSING_KNOWN_CARD_SELECTED()
        {
            Send(PaymentProcessing, "KNOWN_CARD_SELECTED");
        }

        public void PAYMENT_PROCESSING_KNOWN_CARD_DELETED()
        {
            Send(PaymentProcessing, "KNOWN_CARD_DELETED");
        }

        public void PAYMENT_PROCESSING_PAY_WITH_NEW_CARD()
        {
            Send(PaymentProcessing, "PAY_WITH_NEW_CARD");
        }

        public void SHOW_DIGITAL_VALIDATION_CODE_BUTTON_PRESSED()
        {
            Send("LOYALTY_CARD_VALIDATION", "SHOW_DIGITAL_VALIDATION_CODE_BUTTON_PRESSED");
        }

        public void SHOW_QR_VALIDATION_CODE_BUTTON_PRESSED()
        {
            Send("LOYALTY_CARD_VALIDATION", "SHOW_QR_VALIDATION_CODE_BUTTON_PRESSED");
        }

        public void BUTTON_PRESSED(ApplicationScreenType screen, string buttonText)
        {
            // The screen name serves as the event key, with the pressed button's text as the
            // label.
            Send(screen.ToString(), "BUTTON_PRESSED", buttonText);
        }

        public void GIFT_CERTIFICATES_GO_TO_PAYMENT_CLICKED()
        {
            Send("GIFT_CERTIFICATES", "GO_TO_PAYMENT_CLICKED");
        }

        /// <summary>
        /// Each public event method funnels through here. The label defaults to empty for events
        /// that have none.
        /// </summary>
        internal static void Send(string key, string value, string label = "")
        {
            try
            {
                var tracker = LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker();
                // With no tracker available, nothing is sent and nothing is logged.
                if (tracker != null)
                {
                    tracker.SendEvent(key, value, label);
                }
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("Cannot send analytics event " + key, e);
            }
        }
    }
}
