using BackendLibrary.Backend.ModelFolder.Questions;

namespace BackendLibrary.QuestionProxy
{
	public interface IQuestionProxy
	{
		EnteredAnswer GetAnswer();
		void HightlightWrongAnswer();

		/// <summary>
		/// Используется для комбинированного логина, чтобы при вводе телефона клавиатура начинала ввод с нужного поля.
		/// </summary>
		void SetFocusToAnswer();
	}
}
