/*
 * Holds one cart line: a menu or gift position, its chosen modifiers keyed by group id, and a
 * quantity. The selection methods enforce each group's minimum and maximum and report refusals
 * through frontend popups. TryAdd checks the ordering zone and the points balance against the
 * engine's current order. GetTotalPrice adds per-group modifier prices, less free allowances, to
 * the base price. The title-and-price constructor fills ModifiersTitles instead of Modifiers, and
 * ModifiersText prefers those titles.
 */
using System;
using BackendLibrary;
using BackendLibrary.Utils.i18n;
using System.Linq;
using TorriDor.Modules.DigitalOrdering;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.UserInterface;
using System.Collections.Generic;
using System.Globalization;
using BackendLibrary.Backend.EngineFolder;
using System.Runtime.Serialization;
using BackendLibrary.UtilsFolder;
using BackendLibrary.LogFolder;

namespace TorriDor
{
	[DataContract()]
	[Serializable]
	public class DOCartPosition
	{
		[DataMember]
		public DOPosition Position { get; set; }
		[DataMember]
		public Dictionary<int, List<DOModifier>> Modifiers { get; set; }
		[DataMember]
		public int Count { get; set; }
		[DataMember]
		public long AddTimestamp { get; set; }
		public string Title
		{
			get
			{
				return Position.Title;
			}
		}
		public LPImage Image
		{
			get
			{
				return Position.Image;
			}
		}
		public int Id
		{
			get
			{
				return Position.Id;
			}
		}
		[DataMember]
		public List<string> ModifiersTitles { get; set; }

		private DOCartPosition() { }
		public DOCartPosition(DOPosition position, Dictionary<int, List<DOModifier>> modifiers, int count)
		{
			Position = position;
			Modifiers = modifiers;
			Count = count;
			AddTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
		}
		public DOCartPosition(DOPosition position)
		{
			Position = position;
			Modifiers = new Dictionary<int, List<DOModifier>>();
			Count = 1;
			AddTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
		}
		/// <summary>
		/// Writes title and price into the passed position object itself, so every holder of that
		/// object sees them. Modifiers and AddTimestamp stay unset.
		/// </summary>
		public DOCartPosition(DOPosition position, int count, string title, decimal price, List<string> modifiers)
		{
			Position = position;
			Position.Title = title;
			Position.Price = price;
			Count = count;
			ModifiersTitles = modifiers;
		}
		public int GetModifiersCountInModifiersGroup(int modGroupId)
		{
			if (Modifiers != null)
			{
				foreach (var list in Modifiers)
				{
					if (list.Key == modGroupId)
					{
						return list.Value.Count;
					}
				}
			}
			return 0;
		}
		/// <summary>
		/// Joins the group's modifier titles with ", " and trims the final separator, so Cheese and
		/// Bacon give "Cheese, Bacon". An absent or empty group gives the localized no-modifiers
		/// text.
		/// </summary>
		public string ModifiersTextWithComma(int modGroupId)
		{
			string text = "";
			if (Modifiers != null)
			{
				foreach (var list in Modifiers)
				{
					if (list.Key == modGroupId)
					{
						foreach (var modifier in list.Value)
						{
							text += modifier.Title;
							text += ", ";
						}
						break;
					}
				}
			}
			if (!string.IsNullOrWhiteSpace(text))
			{
				text = text.Remove(text.Length - 2, 2);
			}
			if (!string.IsNullOrWhiteSpace(text))
			{
				return text;
			}
			else
			{
				return I18N.MODIFIERS_WERE_NOT_ADDED;
			}
		}
		/// <summary>
		/// A non-null ModifiersTitles wins even when empty; otherwise every group in Modifiers is
		/// walked. The result is joined by newlines, with a single space when nothing is listed.
		/// </summary>
		public string ModifiersText
		{
			get
			{
				string text = "";
				if (ModifiersTitles != null)
				{
					foreach (var title in ModifiersTitles)
					{
						text += title;
						text += "\n";
					}
					if (!string.IsNullOrWhiteSpace(text))
					{
						text = text.Remove(text.Length - 1, 1);
					}
					if (!string.IsNullOrWhiteSpace(text))
					{
						return text;
					}
					else
					{
						return " ";
					}
				}
				if (Modifiers != null)
				{
					foreach (var list in Modifiers.Values)
					{
						foreach (var modifier in list)
						{
							text += modifier.Title;
							text += "\n";
						}
					}
				}
				if (!string.IsNullOrWhiteSpace(text))
				{
					text = text.Remove(text.Length - 1, 1);
				}
				if (!string.IsNullOrWhiteSpace(text))
				{
					return text;
				}
				else
				{
					return " ";
				}
			}
		}
		public bool TryAdd()
		{
			DOOrder currentOrder = LpBackend.Instance.DOEngine.CurrentOrder;
			if (!currentOrder.CurrentZone.IsOrderingAvailable())
			{
				LpBackend.Instance.Frontend.ShowPopup(I18N.WE_CANNOT_PROCESS_YOUR_ORDER(currentOrder.CurrentZone));
				return false;
			}
			Present linkedPresent = null;
			if (Position is DOGiftPosition)
			{
				linkedPresent = (Position as DOGiftPosition).LinkedPresent;
			}
			if (linkedPresent != null)
			{
				// Points still free: the user's balance minus points already taken by gift lines
				// in the current order.
				decimal usersPoints = Engine.Instance.Model.GetPointsAmount() - LpBackend.Instance.DOEngine.CurrentOrder.GetPointsSummary();
				int morePointsUsingCount = Count;
				// If this same instance is already in the order, its count is already inside
				// GetPointsSummary, so only one more unit is checked. Example: a balance of 100,
				// 60 used and a present costing 30 means a new line with Count 2 needs 60 against
				// 40 free, so it is refused.
				if (LpBackend.Instance.DOEngine.CurrentOrder.Entities.Contains(this))
				{
					morePointsUsingCount = 1;
				}
				if ((usersPoints - linkedPresent.GetPrice() * morePointsUsingCount) < 0)
				{
					LpBackend.Instance.Frontend.ShowPopup(I18N.ORDERING_NOT_ENOUGH_POINTS);
					return false;
				}
				// Matches by position id, so any existing line for a hide-after-use present blocks
				// another.
				if (linkedPresent.MoveToHiddenAfterUse && (LpBackend.Instance.DOEngine.CurrentOrder.Entities.FirstOrDefault(arg => arg.Id == Id) != null))
				{
					LpBackend.Instance.Frontend.ShowPopup(I18N.CANNOT_USE_MORE_THAN_ONE_PRESENT_MULTICODE);
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Example with base price 5 and Count 2. A Quantity group with FreeQuantity 2 and sorted
		/// prices 1, 2, 3 charges only the third, giving (5 + 3) × 2 = 16. A Price group with
		/// prices 1 and 2 and FreePrice 4 gives 3 − 4, clamped to 0. Any exception, including a key
		/// with no matching group, is logged and yields zero.
		/// </summary>
		public decimal GetTotalPrice()
		{
			try
			{
				decimal price = Position.Price;
				if (Modifiers != null && Position is DOMenuPosition)
				{
					foreach (var modifierList in Modifiers)
					{
						DOGroupModifier groupModifier = Engine.Instance.DOEngine.GroupModifiers.FirstOrDefault(gm => gm.Id == modifierList.Key);
						// Sorts the stored list in place, so the group's priority order decides
						// which modifiers fall within the free quantity. Modifiers keeps this new
						// order.
						modifierList.Value.Sort((x, y) => DOModifier.PriorityComparator(groupModifier, x, y));
						decimal modGroupDefaultTotal = new decimal(0);
						DOGroupModifierSetting.FreeTypes FreeType = groupModifier.FreeType(Position);
						for (int i = 0; i < modifierList.Value.Count; i++)
						{
							var modifier = modifierList.Value[i];
							if (FreeType != DOGroupModifierSetting.FreeTypes.Quantity ||
							    i > groupModifier.FreeQuantity(Position) - 1)
							{
								modGroupDefaultTotal += modifier.Price;
							}
						}
						if (FreeType == DOGroupModifierSetting.FreeTypes.Price)
						{
							modGroupDefaultTotal -= groupModifier.FreePrice(Position);
							if (modGroupDefaultTotal < 0)
							{
								modGroupDefaultTotal = new decimal(0);
							}
						}
						price += modGroupDefaultTotal;
					}
				}
				return price * Count;
			}
			catch (Exception e)
			{
				LpLogger.LOG_E("Caught exception while calculating Total Price for " + this.GetType().Name, e);
			}
			return decimal.Zero;
		}

		/// <summary>
		/// Gift lines show the raw number as points. Money uses invariant digits with a space as
		/// group separator, so 1234.5 becomes "1 234.50". The pattern "#,#.00" drops the leading
		/// zero below one, so ".50" is patched to "0.50". Zero or less shows the localized free
		/// text.
		/// </summary>
		public string GetTotalPriceString()
		{
			var price = GetTotalPrice();
			if (Position is DOGiftPosition)
			{
				return price.ToString();
			}
			else
			{
				if (price > 0)
				{
					NumberFormatInfo provider = (NumberFormatInfo)System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone();
					provider.NumberGroupSeparator = " ";
					string priceStr = price.ToString("#,#.00", provider);
					if (priceStr.StartsWith("."))
					{
						priceStr = priceStr.Insert(0, "0");
					}
					return LpBackend.Instance.CurrencyFormat(priceStr);
				}
				else
				{
					return I18N.FREE;
				}
			}
		}

		/// <summary>
		/// Empties the group's list but keeps its key, unlike DeselectModifier.
		/// </summary>
		public void DeselectAllModifiers(DOGroupModifier item)
		{
			if (!Modifiers.ContainsKey(item.Id))
			{
				return;
			}
			Modifiers[item.Id].Clear();
		}

		/// <summary>
		/// An absent group counts as success. For checkbox groups, removal is refused if it would
		/// drop below MinModifiersCount: with a minimum of 1 and one selected, 1 &gt; 0 refuses.
		/// Afterwards the loop drops groups whose lists are empty.
		/// </summary>
		public bool DeselectModifier(DOGroupModifier item, DOModifier modifier)
		{
			if (!Modifiers.ContainsKey(item.Id))
			{
				return true;
			}
			if (item.MinModifiersCount > Modifiers[item.Id].Count - 1 && item.SelectionType == DOGroupModifier.SelectionTypes.CheckBox)
			{
				LpBackend.Instance.Frontend.ShowPopup(I18N.ORDERING_MIN_OPTIONS(item.MinModifiersCount, item.Title));
				return false;
			}
			Modifiers[item.Id].RemoveAll(obj => obj.Id == modifier.Id);
			for (int i = 0; i < Modifiers.Count; i++)
			{
				if (Modifiers.Values.ElementAt(i).Count <= 0)
				{
					Modifiers.Remove(Modifiers.Keys.ElementAt(i));
				}
			}
			return true;
		}

		/// <summary>
		/// Refuses when the group allows no modifiers or when one more would pass
		/// MaxModifiersCount: with a maximum of 2 and two selected, 2 &lt; 3 refuses.
		/// </summary>
		public bool SelectModifier(DOGroupModifier item, DOModifier modifier)
		{
			if (item.MaxModifiersCount < 1)
			{
				LpBackend.Instance.Frontend.ShowPopup(I18N.ORDERING_MAX_OPTIONS(item.MaxModifiersCount, item.Title));
				return false;
			}
			if (Modifiers.ContainsKey(item.Id))
			{
				if (item.MaxModifiersCount < (Modifiers[item.Id].Count + 1))
				{
					LpBackend.Instance.Frontend.ShowPopup(I18N.ORDERING_MAX_OPTIONS(item.MaxModifiersCount, item.Title));
					return false;
				}
			}
			if (!Modifiers.ContainsKey(item.Id))
			{
				Modifiers.Add(item.Id, new List<DOModifier>{ modifier });
			}
			else
			{
				Modifiers[item.Id].Add(modifier);
			}
			return true;
		}

		/// <summary>
		/// Replaces the group's list with just this modifier, with no minimum or maximum checks.
		/// </summary>
		public bool SelectModifierRadio(DOGroupModifier item, DOModifier modifier)
		{
			if (!Modifiers.ContainsKey(item.Id))
			{
				Modifiers.Add(item.Id, new List<DOModifier>{ modifier });
			}
			else
			{
				Modifiers[item.Id] = new List<DOModifier>{ modifier };
			}
			return true;
		}
	}
}
