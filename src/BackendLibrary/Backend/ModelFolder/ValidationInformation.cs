using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// One offline validation code of a card, as the server generated it. (0, 0, 0) stands for
    /// "no code".
    /// </summary>
    [Serializable]
    [DataContract]
    public class ValidationInformation
    {
        [DataMember]
        public int ClientCouponId { get; set; }

        [DataMember]
        public long GenerationTimestamp { get; set; }

        [DataMember]
        public int ServerId { get; set; }

        public ValidationInformation()
        {
        }

        public ValidationInformation(int clientCouponId, long generationTimestamp, int serverId)
        {
            ClientCouponId = clientCouponId;
            GenerationTimestamp = generationTimestamp;
            ServerId = serverId;
        }

        /// <summary>
        /// The string a cashier scans: partner prefix, then type, public id, card id, code, server
        /// id, generation time and amount (minor units, 0 when none), separated by ':'. For example
        /// "LP" + "bonuscard:1042:7:90001:3:1700000000000:12550".
        /// </summary>
        public string ToQrString(string prefix, PendingType type, int publicId, int cardId, int amount)
        {
            return (prefix ?? "") + TypeName(type) + ":" + publicId + ":" + cardId + ":" + ClientCouponId + ":" + ServerId + ":" +
                   GenerationTimestamp + ":" + amount;
        }

        public static string TypeName(PendingType type)
        {
            switch (type)
            {
                case PendingType.Present:
                    return "present";
                case PendingType.BonusCard:
                    return "bonuscard";
                case PendingType.DiscountCard:
                    return "discountcard";
                default:
                    return "pay-with-points-card";
            }
        }

        public override string ToString()
        {
            return "ValidationInformation (" + ClientCouponId + ", " + GenerationTimestamp + ", " + ServerId + ")";
        }
    }
}
