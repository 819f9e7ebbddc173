/*
 * Main-screen element that carries a rating and always reports the feedback element type, whatever
 * screen type is passed; its message text is read from the engine's partner info on every access.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.UserInterface;

namespace BackendLibrary.UserInterface
{
	public class FeedbackMessageCard : IMainScreenElement
	{
		public string MessageText { get { return Engine.Instance.Model.PartnerInfo.TextLeaveFeedbackAfterBonusCardValidation; } }

		public int CurrentRating { get; set; }

		public FeedbackMessageCard(int currentRating)
		{
			CurrentRating = currentRating;
		}

		public MainScreenElementType GetScreenCardType(global::BackendLibrary.ApplicationScreenType type = global::BackendLibrary.ApplicationScreenType.Default)
		{
			return MainScreenElementType.FeedbackElement;
		}
	}
}
