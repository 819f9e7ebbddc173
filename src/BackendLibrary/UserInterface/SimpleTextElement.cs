/*
 * A main-screen element that carries fixed text and always reports the text element type.
 */
namespace BackendLibrary.UserInterface
{
	public class SimpleTextElement : IMainScreenElement
	{
		public readonly string Text;

		public SimpleTextElement (string text)
		{
			Text = text;
		}

		public MainScreenElementType GetScreenCardType (ApplicationScreenType type = ApplicationScreenType.Default)
		{
			return MainScreenElementType.TextElement;
		}
	}
}
