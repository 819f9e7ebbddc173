/*
 * Format checks used by Question.IsAnswerCorrect, each taking text that has already been trimmed
 * and matching it against the whole string.
 */
using System.Text.RegularExpressions;

namespace BackendLibrary.Backend.ModelFolder.Questions
{
	internal class RegularExpressions
	{
		public static bool IsEmailCorrect(string email)
		{
			return Regex.IsMatch(email,
				@"^[a-zA-Z0-9\-\!\#\$\%\&\'\*\+\/\=\?\^_\`\{\|\}\~]+(\.[a-zA-Z0-9\-\!\#\$\%\&\'\*\+\/\=\?\^_\`\~]+)*@([a-zA-Z0-9]([a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?\.)+[a-zA-Z]{2,6}$");
		}

		public static bool IsPhoneCorrect(string phone)
		{
			// An optional leading plus sign, then 10 to 15 digits only: "+12345678901" matches,
			// while "123-4567890" and a 9-digit number do not.
			return Regex.IsMatch(phone, @"^\+?\d{10,15}$");
		}

		public static bool IsDateCorrect(string date)
		{
			// Day.month.year with dots, a one- or two-digit day and month, and years 1900 to 2099.
			// Days are not checked against months, so 31.02.2020 matches.
			return Regex.IsMatch(date, @"^(0?[1-9]|[12][0-9]|3[01])[.](0?[1-9]|1[012])[.](19|20)[0-9]{2}$");
		}

		public static bool IsNumberCorrect(string number)
		{
			// One or more ASCII digits with no sign, decimal point or spaces, so "-5" and "1.5"
			// fail.
			return Regex.IsMatch(number, @"^[0-9]+$");
		}

		public static bool IsTextCorrect(string text)
		{
			// Only checks for non-empty text; since the caller trims spaces first, input made of
			// spaces alone fails.
			return text.Length > 0;
		}

		public static bool IsTimeCorrect(string time)
		{
			// 24-hour H:mm or HH:mm, so "7:05" and "23:59" match while "24:00" and "7:5" do not.
			return Regex.IsMatch(time, @"^([0-9]|0[0-9]|1[0-9]|2[0-3]):[0-5][0-9]$");
		}
	}
}
