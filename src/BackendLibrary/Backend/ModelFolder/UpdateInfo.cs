/*
 * Holds one update announcement as a data contract that is also marked for binary serialization.
 * The full constructor copies its four arguments unchanged. The parameterless one leaves Version
 * and Url null and Build zero.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// A newer application version announced by the server.
    /// </summary>
    [Serializable]
    [DataContract]
    public class UpdateInfo
    {
        [DataMember]
        public UpdateType Type { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public int Build { get; set; }

        [DataMember]
        public string Url { get; set; }

        public UpdateInfo()
        {
        }

        public UpdateInfo(UpdateType type, string version, int build, string url)
        {
            Type = type;
            Version = version;
            Build = build;
            Url = url;
        }
    }
}
