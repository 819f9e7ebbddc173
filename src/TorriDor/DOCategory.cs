/*
 * Represents a serializable menu category whose positions are looked up again from the engine's
 * menu positions on every access. GetPositionsViews builds the card list for the category screen.
 * It puts the category itself first when it has a description, then adds positions that are not
 * deleted. In the presents category only gift positions are kept, sorted by price ascending.
 * Elsewhere positions are sorted by priority descending. GetFullCount adds up the cart quantities
 * of this category's positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BackendLibrary.UtilsFolder;
using BackendLibrary.UserInterface;
using TorriDor.Modules.DigitalOrdering;
using BackendLibrary;
using BackendLibrary.Backend;
using BackendLibrary.Backend.EngineFolder;

namespace TorriDor
{
	[Serializable]
	[DataContract]
	public class DOCategory : BaseDOEntity, IMainScreenElement
	{
		[DataMember]
		public int ParentCategoryId { get; set; }
		[DataMember]
		public long Priority { get; set; }
		[DataMember]
		public string Title  { get; set; }
		[DataMember]
		public string Description { get; set; }
		[DataMember]
		public LPImage Image  { get; set; }

		public DOCategory ()
		{
		}

		/// <summary>
		/// Each read scans every engine menu position and returns a new list, leaving out gift-only
		/// positions.
		/// </summary>
		public List<DOPosition> Positions
		{
			get
			{
				List<DOPosition> result = new List<DOPosition> ();
				foreach (var item in Engine.Instance.DOEngine.MenuPositions) {
					if (item.CategoryId == this.Id && item.IsGiftOnly == false)
						result.Add (item);
				}
				return result;
			}
		}

		public List<IMainScreenElement> GetPositionsViews()
		{
			List<IMainScreenElement> resultList = new List<IMainScreenElement> ();
			List<DOPosition> list = new List<DOPosition>(this.Positions);
			if (!string.IsNullOrWhiteSpace (this.Description))
				resultList.Add (this);
			
			if (LpBackend.Instance.DOEngine.PresentsCategoryId == this.Id) {
				// Non-gift positions must be removed before sorting, because
				// PriorityComparatorPresents casts both arguments to DOGiftPosition.
				list.RemoveAll ((obj) => 
					{
						return (obj is DOGiftPosition) == false;
					});
				list.Sort (PriorityComparatorPresents);
			} else {
				list.Sort (PriorityComparatorMenuPositions);
			}

			foreach (var item in list) 
			{
				if (item.State != DOEntityState.Deleted)
					resultList.Add (item);
			}
			return resultList;
		}

		/// <summary>
		/// Sorts by price, lowest first. For example, 100 against 250 returns -1, so the 100 gift
		/// comes first. Equal prices return 0.
		/// </summary>
		static private int PriorityComparatorPresents(DOPosition f, DOPosition s)
		{
			var first = f as DOGiftPosition;
			var second = s as DOGiftPosition;
			if (first.LinkedPresent.GetPrice () != second.LinkedPresent.GetPrice ()) 
			{
				if (first.LinkedPresent.GetPrice () >= second.LinkedPresent.GetPrice ())
					return 1;
				else
					return -1;
			}
			return 0;
		}

		/// <summary>
		/// Sorts by priority, highest first. For example, priority 5 against 2 makes the test false
		/// and returns -1, so 5 comes first.
		/// </summary>
		static public int PriorityComparatorMenuPositions(DOPosition first, DOPosition second)
		{
			if (first.Priority != second.Priority) 
			{
				if (first.Priority <= second.Priority)
					return 1;
				else
					return -1;
			}
			return 0;
		}

		/// <summary>
		/// The same category object appears as a description card on its own category screen and as
		/// a category tile everywhere else.
		/// </summary>
		public MainScreenElementType GetScreenCardType (ApplicationScreenType type = ApplicationScreenType.Default)
		{
			if (type == ApplicationScreenType.DOCategoryScreen)
				return MainScreenElementType.DOCategoryDescription;
			return MainScreenElementType.DOCategory;
		}

		public int GetFullCount()
		{
			var itemCount = 0;
			var list = new List<DOPosition> (this.Positions);
			foreach (var position in LpBackend.Instance.DOEngine.GetCartItemsList())
			{
				// Counts from every cart entry that matches a position in this category are
				// summed, so entries of 2 and 3 give 5.
				if (list.Any (arg => arg.Id == position.Position.Id))
					itemCount += position.Count;
			}
			return itemCount;
		}
	}
}
