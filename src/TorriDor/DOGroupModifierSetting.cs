/*
 * Describes how one group modifier behaves on a position: display priority, collapse state, and a
 * free allowance given either as a price amount or as a count of modifiers. The constructor
 * defaults to no allowance and Default collapse.
 */
using System;
using BackendLibrary.UtilsFolder;
using System.Runtime.Serialization;
using TorriDor.Modules.DigitalOrdering;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Utils.i18n;

namespace TorriDor
{
	[DataContract()]
	[Serializable]
	public class DOGroupModifierSetting
	{
		public enum Collapsible
		{
			True,
			False,
			Default,
			/// <summary>
			/// Expanded shares value 0 with True and Collapsed shares 1 with False.
			/// </summary>
			Expanded = True, Collapsed = False
		}
		public enum FreeTypes
		{
			None,
			Price,
			Quantity
		}
		[DataMember]
		public int Id { get; set; }
		[DataMember]
		public long Priority { get; set; }
		[DataMember]
		public Collapsible CollapsibleType { get; set; }
		[DataMember]
		public FreeTypes FreeType { get; set; }
		[DataMember]
		public decimal FreePrice { get; set; }
		[DataMember]
		public int FreeQuantity { get; set; }

		public DOGroupModifierSetting()
		{
			FreeType = FreeTypes.None;
			CollapsibleType = Collapsible.Default;
		}
	}
}
