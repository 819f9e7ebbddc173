/*
 * Wraps the input view for one question and turns its current state into an EnteredAnswer for that
 * question's type and id. For comboboxes, the spinner's selected text is mapped to an answer id
 * using the question with the same id, looked up in personal-info, delivery and form-card
 * questions. Text-like types read an EditText, and toggles read a CheckBox. It can also move focus
 * to the input view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.QuestionProxy;
using Frontend.Customviews;

namespace Frontend.Helpers
{
    class QuestionProxy : IQuestionProxy
    {
       

        private readonly Android.Views.View _answerView;

        private readonly QuestionType _questionType;
        private readonly int _questionId;

        public QuestionProxy(Android.Views.View answerView, QuestionType questionType, int questionId)  // the visual element for input
        {
            _answerView = answerView;
            _questionType = questionType;
            _questionId = questionId;
        }

        #region IQuestionProxy impl

        public EnteredAnswer GetAnswer()
        {
            // "-1" is what gets passed on when nothing overwrites it: TextOnly questions, and
            // combobox questions whose id isn't found in any list.
            string answer = "-1";

            switch (_questionType)
            {
                case QuestionType.Combobox:

                    
                    Question q = null;
                    // Searching question with specified Id to convert text answer to answer Id
                    var searchPool = new List<Question>();
                    // Looks in personal info questions, only when a menu is loaded in delivery
                    // questions, then in the form cards' questions.
                    if (BackendLibrary.LpBackend.Instance.PersonalInfoQuestions != null)
                        searchPool.AddRange(BackendLibrary.LpBackend.Instance.PersonalInfoQuestions);
                    if (BackendLibrary.LpBackend.Instance.Menu != null && BackendLibrary.LpBackend.Instance.DeliveryQuestions != null)
                        searchPool.AddRange(BackendLibrary.LpBackend.Instance.DeliveryQuestions);
                    // Engine.Instance.Model is dereferenced, so a null model throws here. Form
                    // cards are added last, and the search below stops at the first match, so a
                    // question in an earlier list wins over a later one with the same id.
                    searchPool.AddRange(BackendLibrary.Backend.EngineFolder.Engine.Instance.Model.AllCards.OfType<BackendLibrary.Backend.ModelFolder.Cards.Coupons.FormCard>().SelectMany(card => card.FormQuestions));

                    
                    foreach (var variable in searchPool)
                    {
                        if (variable.Id == _questionId)
                        {
                            q = variable;
                            break;
                        }
                    }
                    // The view must be a Spinner with a selected item. An empty selection text
                    // gives an empty answer even when no question was found. Otherwise the id
                    // returned by FindComboboxAnswerIdByString is converted to text.
                    var answerStr = ((Android.Widget.Spinner) _answerView).SelectedItem.ToString();
                    if (string.IsNullOrEmpty(answerStr)) answer = "";
                    else if (q == null) break;
                    else answer = q.FindComboboxAnswerIdByString(answerStr).ToString();
                    break;
                case QuestionType.EditText:
                case QuestionType.EditEmail:
                case QuestionType.EditNumber:
                case QuestionType.EditPhone:
                case QuestionType.Date:
                case QuestionType.Password:
                case QuestionType.MutliLineEditText:
                case QuestionType.Time:
                    // Phone and email answers lose leading and trailing space characters only, not
                    // tabs or newlines. All other text types keep the text exactly as entered.
                    if (_questionType==QuestionType.EditPhone)
                    {
                        answer = ((Android.Widget.EditText)_answerView).Text;
                        answer = answer.Trim(new char[] {' '});
                        break;
                    }
                    else if (_questionType == QuestionType.EditEmail)
                    {
                        answer = ((Android.Widget.EditText)_answerView).Text;
                        answer = answer.Trim(new char[] { ' ' });
                        break;
                    }


                    answer = ((Android.Widget.EditText) _answerView).Text;
                    break;
                case QuestionType.Toggle:


                    // Toggle answers are the literal strings "true" and "false".
                    answer = ((Android.Widget.CheckBox) _answerView).Checked ? "true" : "false";
                    break;
                case QuestionType.TextOnly:
                    break;
               
                default:
                    // Any QuestionType without a case here throws, so a new enum value needs its
                    // own case.
                    throw new ArgumentOutOfRangeException();
            }


            return EnteredAnswer.ValueOf(answer, _questionType , _questionId);
        }
            

       
        

        public void HightlightWrongAnswer()
        {
            var answ = _answerView as StyledEditText;
            if (answ == null) return;
        }

        /// <summary>
        /// A null view is tolerated, and nothing happens.
        /// </summary>
        public void SetFocusToAnswer()
        {
            if (_answerView != null)
                _answerView.RequestFocus();
        }

        #endregion
    }
}
