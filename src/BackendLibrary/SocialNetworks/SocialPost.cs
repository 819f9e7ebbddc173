using System;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.SocialNetworks
{
    /// <summary>
    /// A post the client made on a network ("vk", "fb", "tw", "odk"); sent with the next sync.
    /// </summary>
    [Serializable]
    [DataContract]
    public class SocialPost
    {
        [DataMember]
        public string Network { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public long Timestamp { get; set; }

        public SocialPost()
        {
        }

        public SocialPost(string network, string message)
        {
            Network = network;
            Message = message;
            Timestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow);
        }
    }
}
