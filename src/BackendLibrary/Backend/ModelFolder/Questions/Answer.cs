/*
 * An immutable option of a question, holding an id, a priority and its text.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Questions
{
	[Serializable]
    [DataContract]
    public class Answer
    {
        [DataMember]
        public readonly int Id;
        
        [DataMember]
        public readonly int Priority;
        
        [DataMember]
        public readonly string Text;

        /// <summary>
        /// Every field is readonly and set only here; Question sorts answers by Priority and looks
        /// them up by Id.
        /// </summary>
        public Answer(int id, int priority, string text)
        {
            Id = id;
            Priority = priority;
            Text = text;
        }
    }
}
