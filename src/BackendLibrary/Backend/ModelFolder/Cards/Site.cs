/*
 * A link to show: the text the client sees and the Url behind it, both stored as given with no
 * checks.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards
{
    [Serializable]
    [DataContract]
    public class Site
    {
        [DataMember]
        public string TextToShow { get; set; }

        [DataMember]
        public string Url { get; set; }

        public Site()
        {
        }

        public Site(string textToShow, string url)
        {
            TextToShow = textToShow;
            Url = url;
        }
    }
}
