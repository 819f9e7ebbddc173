using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards
{
    /// <summary>
    /// A phone number as shown to the user and in the form that is dialled.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Phone
    {
        [DataMember]
        public string PhoneToShow { get; set; }

        [DataMember]
        public string PhoneToCall { get; set; }

        public Phone()
        {
        }

        public Phone(string phoneToShow, string phoneToCall)
        {
            PhoneToShow = phoneToShow;
            PhoneToCall = phoneToCall;
        }

        public override string ToString()
        {
            return PhoneToShow;
        }
    }
}
