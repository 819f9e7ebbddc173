/*
 * The texts and the optional e-mail question for the external registration screen, stored exactly
 * as the constructor receives them.
 */
using System;
using System.Runtime.Serialization;
using BackendLibrary.Backend.ModelFolder.Questions;

namespace BackendLibrary.Backend.ModelFolder
{
    [Serializable]
    [DataContract]
    public class ExternalRegistrationSettings
    {
        /// <summary>
        /// Optional; the e-mail is asked only when the partner has this question.
        /// </summary>
        [DataMember]
        public Question EmailQuestion { get; set; }

        /// <summary>
        /// HintErrorText and PhoneInfoMessageText are plain strings with no default; the
        /// parameterless constructor leaves both null.
        /// </summary>
        [DataMember]
        public string HintErrorText { get; set; }

        [DataMember]
        public string PhoneInfoMessageText { get; set; }

        public ExternalRegistrationSettings()
        {
        }

        public ExternalRegistrationSettings(Question emailQuestion, string hintErrorText, string phoneInfoMessageText)
        {
            EmailQuestion = emailQuestion;
            HintErrorText = hintErrorText;
            PhoneInfoMessageText = phoneInfoMessageText;
        }
    }
}
