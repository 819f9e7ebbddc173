/*
 * Base for cart positions, holding catalog fields and the group-modifier settings attached to the
 * position. Its properties resolve those settings against the engine's group modifier list.
 * Subclasses decide how many may be ordered, how the price is shown and which main-screen card is
 * used.
 */
using System;
using System.Collections.Generic;
using BackendLibrary;
using BackendLibrary.UserInterface;
using BackendLibrary.UtilsFolder;
using BackendLibrary.Backend.EngineFolder;
using System.Runtime.Serialization;
using TorriDor.Modules.DigitalOrdering;
using System.Linq;

namespace TorriDor
{
	[DataContract]
	[Serializable]
	public abstract class DOPosition : BaseDOEntity, IMainScreenElement
	{
		[DataMember]
		public int CategoryId { get; set; }
		[DataMember]
		public long Priority { get; set; }
		[DataMember]
		public string Title { get; set; }
		[DataMember]
		public string Description { get; set; }
		[DataMember]
		public decimal Tax { get; set; }
		[DataMember]
		public decimal Price { get; set; }
		[DataMember]
		public LPImage Image { get; set; }
		[DataMember]
		public bool IsGiftOnly { get; set; }
		[DataMember]
		public List<DOGroupModifierSetting> GroupModifiersSettings { get; set; }
		public DOPosition()
		{
			Tax = new decimal(0);
			GroupModifiersSettings = new List<DOGroupModifierSetting>();
			IsGiftOnly = false;
		}
		/// <summary>
		/// Sums counts over every line of this position in the current order, so lines with
		/// different modifiers add up: lines of 2 and 3 give 5.
		/// </summary>
		public int GetFullCount()
		{
			var entities = LpBackend.Instance.DOEngine.CurrentOrder.Entities;
			int count = 0;
			for (int i = 0; i < entities.Count; i++)
			{
				var entity = entities[i];
				if (entity.Position.Id == Id)
				{
					count += entity.Count;
				}
			}
			return count;
		}

		/// <summary>
		/// Rebuilt on each read. Settings whose id matches no engine group modifier are dropped,
		/// and the rest are sorted by the position-specific priority comparator.
		/// </summary>
		public List<DOGroupModifier> GroupModifiers
		{
			get
			{
				List<DOGroupModifier> groupModifiers = new List<DOGroupModifier>();
				foreach (var groupModifierSetting in GroupModifiersSettings)
				{
					DOGroupModifier gr = LpBackend.Instance.DOEngine.GroupModifiers.FirstOrDefault(arg => arg.Id == groupModifierSetting.Id);
					if (gr != null)
					{
						groupModifiers.Add(gr);
					}
				}
				groupModifiers.Sort((x, y) => DOGroupModifier.PriorityComparator(this, x, y));
				return groupModifiers;
			}
		}

		/// <summary>
		/// Maps each group that has default ids to its default modifiers. Any exception, such as a
		/// duplicate group id in ToDictionary, yields an empty map.
		/// </summary>
		public Dictionary<int, List<DOModifier>> DefaultGroupModifiers
		{
			get
			{
				try
				{
					return GroupModifiers.Where(gm =>
					{
						return gm.DefaultModifierIds != null;
					}).ToDictionary(gm => gm.Id, gm => gm.DefaultModifiers);
				}
				catch
				{
					return new Dictionary<int, List<DOModifier>>();
				}
			}
		}

		public abstract MainScreenElementType GetScreenCardType(ApplicationScreenType type = ApplicationScreenType.Default);
		public abstract int MaxCountToUse { get; }
		public abstract string FormattedPrice { get; }
		public abstract bool NeedToShowCoin { get; }
	}
}
