/*
 * An ordinary menu item: up to 99 per cart, shown with a money price and no coin.
 */
using System;
using BackendLibrary;
using BackendLibrary.UserInterface;
using BackendLibrary.UtilsFolder;
using System.Runtime.Serialization;
using TorriDor.Modules.DigitalOrdering;
using System.Globalization;
using BackendLibrary.Utils.i18n;

namespace TorriDor
{
	[DataContract()]
	[Serializable]
	public class DOMenuPosition : DOPosition
	{
		public DOMenuPosition() { }

		public override int MaxCountToUse
		{ 
			get
			{
				return 99;
			}
		}
		/// <summary>
		/// Invariant digits with a space as group separator. A leading zero is restored below one,
		/// so 0.5 gives "0.50". Zero or less gives the localized free text.
		/// </summary>
		public override string FormattedPrice
		{
			get 
			{
				if (Price > 0)
				{
					NumberFormatInfo provider = (NumberFormatInfo)System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone();
					provider.NumberGroupSeparator = " ";
					string priceStr = Price.ToString("#,#.00", provider);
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
		public override bool NeedToShowCoin {
			get
			{
				return false;
			}
		}

		public override MainScreenElementType GetScreenCardType(ApplicationScreenType type = ApplicationScreenType.Default)
		{
			return MainScreenElementType.DOMenuPosition;
		}
	}
}
