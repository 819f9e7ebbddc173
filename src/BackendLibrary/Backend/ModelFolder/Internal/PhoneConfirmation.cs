/*
 * Tracks whether phone confirmation is required and done, and the text that explains why.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Internal
{
	[Serializable]
    [DataContract]
    public class PhoneConfirmation
    {
        [DataMember]
        public bool IsRequired { get; set; }
        
        [DataMember]
        public bool IsConfirmed { get; set; }
        
        [DataMember]
        public string TextWhyConfirm { get; set; }

        /// <summary>
        /// A new instance means no confirmation is required and none is done; the text starts
        /// empty, not null.
        /// </summary>
        public PhoneConfirmation()
        {
            IsRequired = false;
            IsConfirmed = false;
            TextWhyConfirm = "";
        }
    }
}
