/*
 * Wraps a loyalty present as a cart position paid in points. The present is looked up again by
 * LinkedPresentId on each access, so the count limit and price follow the model's current card.
 * The constructor copies description and modifier settings from the first menu item the present
 * links to.
 */
using System;
using BackendLibrary;
using BackendLibrary.UtilsFolder;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.EngineFolder;
using System.Linq;
using BackendLibrary.UserInterface;
using System.Runtime.Serialization;
using TorriDor.Modules.DigitalOrdering;

namespace TorriDor
{
	[DataContract()]
	[Serializable]
	public class DOGiftPosition : DOPosition
	{
		/// <summary>
		/// Null when the model has no card with that id or the card is not a Present.
		/// </summary>
		public Present LinkedPresent
		{
			get
			{
				return Engine.Instance.Model.GetCard(LinkedPresentId) as Present;
			}
		}
		[DataMember]
		public int LinkedPresentId { get; set; }
		[DataMember]
		public int MenuPositionId { get; set; }

		public override bool NeedToShowCoin
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// 20 for a present that stays visible after use, otherwise 1, including when the present
		/// cannot be found.
		/// </summary>
		public override int MaxCountToUse
		{
			get
			{
				var present = LinkedPresent;
				if (present != null && !present.MoveToHiddenAfterUse)
				{
					return 20;
				}
				return 1;
			}
		}

		public override string FormattedPrice
		{
			get
			{
				var present = LinkedPresent;
				if (present == null)
				{
					return Price.ToString();
				}
				return present.GetPrice().ToString();
			}
		}

		private DOGiftPosition() { }
		public DOGiftPosition(string title, int price)
		{
			Title = title;
			Price = price;
		}
		public DOGiftPosition(Present present)
		{
			// Must be set before LinkedPresent is read on the lines below.
			LinkedPresentId = present.Id;
			Id = present.Id;
			CategoryId = Engine.Instance.DOEngine.PresentsCategoryId;
			Title = LinkedPresent.PreviewText;
			Price = LinkedPresent.GetPrice();
			Image = LinkedPresent.PreviewImage;
			// Falls back to the present's short description when no menu item is linked or the
			// first linked id matches no menu position.
			if (present.DigitalOrderingLinkedItems != null && present.DigitalOrderingLinkedItems.Count > 0)
			{
				var menuPosition = Engine.Instance.DOEngine.MenuPositions.FirstOrDefault(arg => arg.Id == present.DigitalOrderingLinkedItems[0]);
				if (menuPosition != null)
				{
					MenuPositionId = menuPosition.Id;
					Description = menuPosition.Description;
					GroupModifiersSettings = menuPosition.GroupModifiersSettings;
				}
				else
				{
					Description = present.ShortDescription;
				}
			}
			else
			{
				Description = present.ShortDescription;
			}
		}

		public override MainScreenElementType GetScreenCardType(ApplicationScreenType type = ApplicationScreenType.Default)
		{
			return MainScreenElementType.SimpleCardElement;
		}
	}
}
