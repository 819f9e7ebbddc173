/*
 * A partner contact entry: a type, the text shown and a URL, plus an optional group id.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Internal
{
	[Serializable]
	[DataContract]
	public class PartnerContact
	{
        [DataMember]
        public readonly string GroupId;
        
        [DataMember]
        public string TextToShow { get; set; }
        
        [DataMember]
        public string Url { get; set; }
        
        [DataMember]
        public ContactType Type { get; set; }
        
        public PartnerContact(ContactType type, string textToShow, string url, string groupId = null)
        {
            // GroupId is read-only and set only here, so it stays null unless the caller passes a
            // value.
            GroupId = groupId;
            Type = type;
            TextToShow = textToShow;
            Url = url;
        }
    }
}
