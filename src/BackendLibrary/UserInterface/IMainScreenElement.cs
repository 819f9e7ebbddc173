/*
 * Lets each main-screen item report which layout element type it renders as. When the screen type
 * is omitted, callers going through the interface pass ApplicationScreenType.Default.
 */
namespace BackendLibrary.UserInterface
{
	public interface IMainScreenElement
	{
		MainScreenElementType GetScreenCardType(ApplicationScreenType type = ApplicationScreenType.Default);
	}

	public enum MainScreenElementType
	{
		ImageElement,
		FeedbackElement,
		SectionHeaderElement,
		ChildSectionElement,
		ChildSectionWideElement,
		SpecialCardElement,
		WideCardElement,
		SimpleCardElement,
		Default,
		TextElement,
		BillCardElement,
		DeliveryImageCard,
		DeliveryTextCard,
		ButtonTextElement,
        DOMenuPosition,
        DOCategory,
        DOCategoryDescription,
        DOOrderStatusCard
	}
}
