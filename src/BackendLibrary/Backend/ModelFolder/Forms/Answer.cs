/*
 * Serializable option of a form field, with an Id that Field.GetAnswerValue matches selections
 * against, plus a priority and the text value.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Forms
{
    [Serializable]
    [DataContract]
    public class Answer
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int Priority { get; set; }
        [DataMember]
        public string Value { get; set; }
    }
}
