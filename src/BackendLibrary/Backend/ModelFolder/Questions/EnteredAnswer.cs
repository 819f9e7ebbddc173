/*
 * Holds a user's answer to a question as a typed value: bool for Toggle, int for Combobox, string
 * otherwise. ValueOf parses text into that form, and ToString turns it back into text.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Questions
{
	[Serializable]
	[DataContract]
	public class EnteredAnswer
	{
		[DataMember]
		public readonly QuestionType Type;

		[DataMember]
		public readonly int QuestionId;

		[DataMember]
		public object Value;

		public override string ToString()
		{
			// TextOnly questions have nothing to enter, so they always print as empty, whatever
			// Value holds.
			if (Type == QuestionType.TextOnly)
			{
				return "";
			}
			if (Value == null)
			{
				return "";
			}
			if (Type == QuestionType.Toggle)
			{
				// bool prints as "True" or "False", so it is lowered to "true" or "false";
				// bool.Parse in ValueOf accepts either case.
				return Value.ToString().ToLower();
			}
			return Value.ToString();
		}

		/// <summary>
		/// bool.Parse and int.Parse throw on text that does not parse, so "yes" for a Toggle or
		/// "abc" for a Combobox fails instead of giving an answer.
		/// </summary>
		public static EnteredAnswer ValueOf(string value, QuestionType type, int questionId)
		{
			switch (type)
			{
				case QuestionType.Toggle:
					return new EnteredAnswer(type, questionId, bool.Parse(value));
				case QuestionType.Combobox:
					return new EnteredAnswer(type, questionId, int.Parse(value));
				default:
					return new EnteredAnswer(type, questionId, value);
			}
		}

		public EnteredAnswer(QuestionType type, int questionId, object value)
		{
			Type = type;
			QuestionId = questionId;
			Value = value;
		}
	}
}
