/*
 * The limits of the external SMS code step: the allowed range of code lengths, how many times a
 * new SMS may be requested, and the text shown once those retries run out.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder
{
    [Serializable]
    [DataContract]
    public class ExternalSmsValidationSettings
    {
        [DataMember]
        public int SmsCodeMinLength { get; set; }

        [DataMember]
        public int SmsCodeMaxLength { get; set; }

        [DataMember]
        public int RetrySmsRequestMaxCount { get; set; }

        [DataMember]
        public string SmsEnterCodeMaxRetriesReached { get; set; }

        public ExternalSmsValidationSettings()
        {
        }

        /// <summary>
        /// Stores both lengths as given, without checking their order, and stores the retry count
        /// without a range check.
        /// </summary>
        public ExternalSmsValidationSettings(int smsCodeMinLength, int smsCodeMaxLength, int retrySmsRequestMaxCount, string smsEnterCodeMaxRetriesReached)
        {
            SmsCodeMinLength = smsCodeMinLength;
            SmsCodeMaxLength = smsCodeMaxLength;
            RetrySmsRequestMaxCount = retrySmsRequestMaxCount;
            SmsEnterCodeMaxRetriesReached = smsEnterCodeMaxRetriesReached;
        }
    }
}
