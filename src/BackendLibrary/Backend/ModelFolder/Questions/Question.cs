/*
 * Models one question: its type, priority, required flag, text, options, display rules and the
 * answer entered. Static helpers find a question by id and sort questions or answers by priority.
 * IsAnswerCorrect trims the input and sends it to the RegularExpressions check for its type; phone
 * checks also read the partner's prefix and partner id from Engine.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Questions
{
	[Serializable]
	[DataContract]
	public class Question
	{
		[DataMember]
		public EnteredAnswer EnteredAnswer { get; set; }

		[DataMember]
		public readonly int Id;

		[DataMember]
		public readonly QuestionType Type;

		[DataMember]
		public readonly QuestionMeta MetaData;

		[DataMember]
		public readonly int Priority;

		[DataMember]
		public readonly bool Required;

		[DataMember]
		public string Placeholder { get; set; }

		[DataMember]
		public readonly string Text;

		[DataMember]
		public readonly List<Answer> Answers;

		[DataMember]
		public readonly WhenShow WhenShow;

		public Question(int id, QuestionType type, int priority, bool required, string text, List<Answer> answers,
			QuestionMeta metaData = QuestionMeta.Default, string placeholder = "", WhenShow whenShow = WhenShow.Default)
		{
			Id = id;
			Type = type;
			Priority = priority;
			Required = required;
			Text = text;
			Answers = answers;
			MetaData = metaData;
			Placeholder = placeholder;
			WhenShow = whenShow;
		}

		/// <summary>
		/// Gives the first question with a matching id, or null when there is none.
		/// </summary>
		public static Question GetQuestion(int questionId, List<Question> questions)
		{
			return questions.FirstOrDefault(question => question.Id == questionId);
		}

		/// <summary>
		/// Descending order: a question with priority 7 sorts ahead of one with 3; equal priorities
		/// give 0.
		/// </summary>
		public static int PriorityComparator(Question first, Question second)
		{
			if (first.Priority != second.Priority)
			{
				if (first.Priority <= second.Priority)
				{
					return 1;
				}
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// The same descending rule, applied to answer options.
		/// </summary>
		public static int PriorityComparator(Answer first, Answer second)
		{
			if (first.Priority != second.Priority)
			{
				if (first.Priority <= second.Priority)
				{
					return 1;
				}
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// TextOnly questions need no input, so they always count as answered; any other type needs
		/// an EnteredAnswer.
		/// </summary>
		public bool HasAnswer()
		{
			if (Type == QuestionType.TextOnly)
			{
				return true;
			}
			return EnteredAnswer != null;
		}

		public int FindComboboxAnswerIdByString(string answerString)
		{
			// Exact, case-sensitive text match; the first matching option's id is returned, and -1
			// means no option matched.
			foreach (Answer answer in Answers.Where(answerToWatch => answerToWatch.Text.Equals(answerString)))
			{
				return answer.Id;
			}
			return -1;
		}

		/// <summary>
		/// Gives null when no option has this id.
		/// </summary>
		public Answer FindComboboxAnswerById(int comboboxAnswerId)
		{
			return Answers.FirstOrDefault(answer => answer.Id == comboboxAnswerId);
		}

		/// <summary>
		/// TextOnly questions pass for any input. Otherwise null or empty text fails, and only
		/// leading and trailing space characters are trimmed, not tabs, before the check for the
		/// question type runs.
		/// </summary>
		public bool IsAnswerCorrect(string answer)
		{
			if (Type == QuestionType.TextOnly)
			{
				return true;
			}
			if (string.IsNullOrEmpty(answer))
			{
				return false;
			}
			answer = answer.Trim(new char[] { ' ' });
			switch (Type)
			{
				case QuestionType.EditEmail:
					return RegularExpressions.IsEmailCorrect(answer);
				case QuestionType.EditNumber:
					return RegularExpressions.IsNumberCorrect(answer);
				case QuestionType.EditPhone:
					// For partner id 1919 the phone must also start with PhonePrefix and be
					// exactly 12 characters after trimming; with a two-character prefix that
					// leaves ten characters. These checks need Engine.Instance with its
					// persistence fields and model loaded.
					if (EngineFolder.Engine.Instance.PersistenceFields.PartnerId == 1919)
					{
						if (!answer.StartsWith(EngineFolder.Engine.Instance.Model.PartnerInfo.PhonePrefix))
						{
							return false;
						}
						if (answer.Length != 12)
						{
							return false;
						}
					}

					// Input that is only the prefix is rejected before the regular expression
					// check runs.
					if (answer == EngineFolder.Engine.Instance.Model.PartnerInfo.PhonePrefix)
					{
						return false;
					}

					return RegularExpressions.IsPhoneCorrect(answer);
				case QuestionType.EditText:
				case QuestionType.MutliLineEditText:
					return RegularExpressions.IsTextCorrect(answer);
				case QuestionType.Password:
					return RegularExpressions.IsTextCorrect(answer);
				case QuestionType.Date:
					return RegularExpressions.IsDateCorrect(answer);
				case QuestionType.Time:
					return RegularExpressions.IsTimeCorrect(answer);
				// Types not listed here, such as Toggle and Combobox, accept any non-empty text.
				default:
					return true;
			}
		}
	}
}
