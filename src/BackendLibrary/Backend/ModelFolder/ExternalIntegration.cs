/*
 * Groups the server address of the external registration with the settings for its registration
 * screen and its SMS code screen; the class only holds these values.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// The partner's external registration system (SMS sign-in): its server and the settings of
    /// its screens.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ExternalIntegration
    {
        [DataMember]
        public string ServerUrl { get; set; }

        [DataMember]
        public ExternalRegistrationSettings ExternalRegistrationSettings { get; set; }

        [DataMember]
        public ExternalSmsValidationSettings ExternalSmsValidationSettings { get; set; }

        public ExternalIntegration()
        {
        }

        /// <summary>
        /// Each argument is stored as given. A null settings object stays null, so readers must
        /// check for it before use.
        /// </summary>
        public ExternalIntegration(string serverUrl, ExternalRegistrationSettings externalRegistrationSettings, ExternalSmsValidationSettings externalSmsValidationSettings)
        {
            ServerUrl = serverUrl;
            ExternalRegistrationSettings = externalRegistrationSettings;
            ExternalSmsValidationSettings = externalSmsValidationSettings;
        }
    }
}
