/*
 * Holds the server's reply about one pending use as a data contract that is also marked for binary
 * serialization. One constructor fills every property at once. The parameterless one leaves them
 * at their defaults: Accepted false, CardId and ClientTimestamp zero, Type at the enum's zero
 * value, and ErrorCause null.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// The server's verdict on one pending use, matched by type, card id and client timestamp.
    /// </summary>
    [Serializable]
    [DataContract]
    public class PendingResponse
    {
        [DataMember]
        public PendingType Type { get; set; }

        [DataMember]
        public int CardId { get; set; }

        [DataMember]
        public bool Accepted { get; set; }

        [DataMember]
        public long ClientTimestamp { get; set; }

        [DataMember]
        public string ErrorCause { get; set; }

        public PendingResponse()
        {
        }

        public PendingResponse(PendingType type, int cardId, bool accepted, long clientTimestamp, string errorCause)
        {
            Type = type;
            CardId = cardId;
            Accepted = accepted;
            ClientTimestamp = clientTimestamp;
            ErrorCause = errorCause;
        }
    }
}
