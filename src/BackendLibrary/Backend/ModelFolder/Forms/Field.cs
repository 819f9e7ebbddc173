/*
 * Describes one form field: its control type, title, the options it offers, and the user's answer
 * stored as an untyped object. GetAnswerValue turns a select field's answer, a list of option ids,
 * into the matching option values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Forms
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(List<int>))]
    public class Field
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int Priority { get; set; }
        [DataMember]
        public bool Required { get; set; }
        [DataMember]
        public ControlType Type { get; set; }
        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public ControlSubtype Subtype { get; set; }
        [DataMember]
        public List<Answer> Answers { get; set; }
        [DataMember]
        public int LinkedQuestionId { get; set; }
        
        [DataMember]
        public object FormAnswer { get; set; }
        
        /// <summary>
        /// Gives null when there is no answer and for every control type other than Select.
        /// </summary>
        public List<string> GetAnswerValue()
        {
            if (FormAnswer == null) return null;
            if (Type == ControlType.Select)
            {
                var answersIds = FormAnswer as List<int>;
                var response = new List<string>();
                foreach (var id in answersIds)
                {
                    // Each selected id is turned into its option's Value in selection order, so
                    // ids [3, 1] give the values of answers 3 and then 1.
                    response.Add(Answers.FirstOrDefault(answer => answer.Id == id).Value);
                }
                return response;
            }
            return null;
        }
    }
}
