/*
 * Data contract carrying the partner's settings: the app name, contacts, phones and site, many
 * display texts, questions, hints, outlets, scoring weights, integration and image settings, and
 * the sign-in options. Apart from the nested AuthType enum it holds only properties and has no
 * logic.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Internal;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.ModelFolder
{
    [Serializable]
    [DataContract]
    public class PartnerInfo
    {

        /**
     * Partner preferences
     * */
        [DataMember]
        public string ApplicationName { get; set; }

        /// <summary>
        /// Each entry is a PartnerContact with a type, text, URL and optional group id.
        /// </summary>
        [DataMember]
        public List<PartnerContact> PartnerContacts { get; set; }

        [DataMember]
        public Phone PartnerPhone { get; set; }

        [DataMember]
        public Site PartnerSite { get; set; }

        /// <summary>
        /// A long version number, kept with the other settings.
        /// </summary>
        [DataMember]
        public long Version { get; set; }

        /**
         * QR code prefix
         * */
        [DataMember]
        public string QrCodePrefix { get; set; }
        [DataMember]
        public string TextAboutApp { get; set; }
        [DataMember]
        public string TextAboutPartner { get; set; }
        [DataMember]
        public string TextEnterPersonalInfo { get; set; }
        
        [DataMember]
        public string TextEnterPersonalInfoFirstLaunch { get; set; }
        
        [DataMember]
        public string TextEnterPersonalInfoSecondLaunch { get; set; }
        
        [DataMember]
        public string TextEnterPersonalInfoAfterValidation { get; set; }
        [DataMember]
        public string TextLeaveFeedbackAfterBonusCardValidation { get; set; }
        
        [DataMember]
        public string ApplicationsMarketLink { get; set; }
        
        [DataMember]
        public Phone TechSupportPhone { get; set; }

        /// <summary>
        /// Question.IsAnswerCorrect reads this prefix: a phone answer equal to the bare prefix
        /// fails, and for one partner the answer must also start with it.
        /// </summary>
        [DataMember]
        public string PhonePrefix { get; set; }

        [DataMember]
        public string CurrencyFormat { get; set; }
        
        /// <summary>
        /// Question.GetQuestion searches lists of this shape by id and returns null when nothing
        /// matches.
        /// </summary>
        [DataMember]
        public List<Question> Questions { get; set; }
        
        [DataMember]
        public string EulaText { get; set; }
        
        [DataMember]
        public List<Hint> Hints { get; set; }
        
        [DataMember]
        public List<Outlet> Outlets { get; set; }

        [DataMember]
        public int Multiplier { get; set; }


        /// <summary>
        /// These eight Weight properties are plain ints, stored and carried as they are; no
        /// calculation in this class combines them.
        /// </summary>
        [DataMember]
        public int ExpirationTimestampIsComingWeight { get; set; }
        
        [DataMember]
        public int CardWasUsedInMessageWeight { get; set; }

        [DataMember]
        public int ShownOnMainScreenCounterWeight { get; set; }

        [DataMember]
        public int PriorityWeight { get; set; }

        [DataMember]
        public int ActivityTimeIsComingWeight { get; set; }

        [DataMember]
        public int ActivityTimeIsNowWeight { get; set; }

        [DataMember]
        public int WasOpenedWeight { get; set; }

        [DataMember]
        public int HavingCtaButtonWeight { get; set; }

        [DataMember]
        public string DigitalCodeValidationHintText { get; set; }
        
        [DataMember]
        public string TextToShowWithDigitalCode { get; set; }

        [DataMember]
        public ExternalIntegration ExternalIntegration { get; set; }
        
        /// <summary>
        /// Both an LPImage and a separate URL string are stored for images; this class does not
        /// connect the two.
        /// </summary>
        [DataMember]
        public LPImage InfoScreenImage { get; set; }
        
        [DataMember]
        public string ImageUrl { get; set; }

        [DataMember]
        public bool IsAuthorizationEnabled { get; set; }

        /// <summary>
        /// Lists which AuthType values apply; IsAuthorizationEnabled is kept as a separate flag.
        /// </summary>
        [DataMember]
        public List<AuthType> AuthTypes { get; set; }

        /// <summary>
        /// Members get the underlying values 0 to 4 in declaration order, so inserting a member in
        /// the middle changes the numbers of those after it.
        /// </summary>
        public enum AuthType
        {
            Facebook,
            Google,
            Vk,
            Phone,
            Email
        }
    }
}
