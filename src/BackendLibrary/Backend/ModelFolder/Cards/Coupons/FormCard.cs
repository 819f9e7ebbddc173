/*
 * A questionnaire coupon: a header, a submit button label, a text shown while the answers are
 * processed, and its questions, which the full constructor stores already sorted by
 * Question.PriorityComparator.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BackendLibrary.Backend.ModelFolder.Questions;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    /// <summary>
    /// A questionnaire card; the answers are checked on the device and sent to the server.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FormCard : Coupon
    {
        [DataMember]
        public string Header { get; set; }

        [DataMember]
        public string SubmitButtonText { get; set; }

        [DataMember]
        public string FormProcessingText { get; set; }

        [DataMember]
        public List<Question> FormQuestions { get; set; }

        public FormCard()
        {
        }

        public FormCard(int id, long version, string previewText, int priority, int sectionId, string title, string submitButton,
            string formProcessingText, List<Question> questions, string imageUrl)
            : base(id, version, previewText, "", "", sectionId, priority, imageUrl)
        {
            Header = title;
            SubmitButtonText = submitButton;
            FormProcessingText = formProcessingText;
            // A null list becomes an empty one, so the Sort below and later readers never meet
            // null. A given list is sorted in place, which means the caller's own list changes
            // order too.
            FormQuestions = questions ?? new List<Question>();
            FormQuestions.Sort(Question.PriorityComparator);
        }
    }
}
