/*
 * Stores an invite-a-friend promo code as an integer code with its expiration timestamp.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Internal
{
    [Serializable]
    [DataContract]
    public class InviteFriendPromoCode
    {
        [DataMember]
        public int Code { get; set; }
        [DataMember]
        public long ExpirationTimestamp { get; set; }
        
        public InviteFriendPromoCode(int code, long expirationTimestamp)
        {
            Code = code;
            ExpirationTimestamp = expirationTimestamp;
        }
    }
}
