using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// A validation made on the device that the server has not confirmed yet. Every sync sends the
    /// pending uses; the reply's "uses" confirm or reject them by card id and client timestamp.
    /// </summary>
    [Serializable]
    [DataContract]
    public class PendingUse
    {
        [DataMember]
        public PendingType Type { get; set; }

        [DataMember]
        public int CardId { get; set; }

        /// <summary>
        /// Milliseconds since 1970 on the server clock when the code was shown.
        /// </summary>
        [DataMember]
        public long ClientTimestamp { get; set; }

        [DataMember]
        public ValidationInformation ValidationInfo { get; set; }

        /// <summary>
        /// Purchase sum in minor units (bonus and pay-with-points cards), 0 otherwise.
        /// </summary>
        [DataMember]
        public int PurchaseAmount { get; set; }

        /// <summary>
        /// Points taken from the balance on the device for this use.
        /// </summary>
        [DataMember]
        public int PointsAmount { get; set; }

        [DataMember]
        public int MulticodeCount { get; set; }

        [DataMember]
        public bool IsRemote { get; set; }

        public PendingUse()
        {
        }

        public PendingUse(PendingType type, int cardId, long clientTimestamp, ValidationInformation validationInfo, int purchaseAmount, int pointsAmount, int multicodeCount = 0, bool isRemote = false)
        {
            Type = type;
            CardId = cardId;
            ClientTimestamp = clientTimestamp;
            ValidationInfo = validationInfo;
            PurchaseAmount = purchaseAmount;
            PointsAmount = pointsAmount;
            MulticodeCount = multicodeCount;
            IsRemote = isRemote;
        }

        public override string ToString()
        {
            return "PendingUse (" + Type + ", card " + CardId + ", " + ClientTimestamp + ")";
        }
    }
}
