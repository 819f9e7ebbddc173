/*
 * Reports this element as an image element whatever screen type is passed.
 */
namespace BackendLibrary.UserInterface
{
	public class MainScreenImageElement : IMainScreenElement
	{
		public MainScreenElementType GetScreenCardType (ApplicationScreenType type = ApplicationScreenType.Default)
		{
			return MainScreenElementType.ImageElement;
		}
	}
}
