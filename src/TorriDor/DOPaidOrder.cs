/*
 * Keeps a snapshot of a placed order for the main-screen order-status card. The constructor copies
 * fields from a DOOrder. The display methods build number, time and total strings from the stored
 * process type. Totals mix money for menu lines with points for gift lines, and PriorityComparator
 * puts higher order ids first.
 */
using System;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using System.Collections.Generic;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using System.Runtime.Serialization;
using TorriDor.Modules.DigitalOrdering;
using BackendLibrary.UserInterface;
using System.Linq;
using BackendLibrary.Utils.i18n;
using System.Runtime.CompilerServices;
using BackendLibrary.Backend.Network;
using BackendLibrary.LogFolder;

namespace TorriDor
{
	[DataContract()]
	[Serializable]
	public class DOPaidOrder : IMainScreenElement
	{
		[DataMember]
		public int OrderId { get; set; }
		[DataMember]
		public string PosId { get; set; }
		[DataMember]
		public long Version { get; set; }
		[DataMember]
		public List<DOCartPosition> Entities { get; set; }
		[DataMember]
		public DOProcess.Types Type { get; set; }
		[DataMember]
		public string Address { get; set; }
		[DataMember]
		public string StatusString { get; set; }
		[DataMember]
		public string SuccessMessage { get; set; }
		[DataMember]
		public decimal Total { get; set; }
		[DataMember]
		public DateTime Date { get; set; }
		[DataMember]
		public DateTime TimeFrom { get; set; }
		[DataMember]
		public DateTime TimeTo { get; set; }
		[DataMember]
		public string DeliveryServicePhoneToCall { get; set; }
		[DataMember]
		public string DeliveryServicePhoneToShow { get; set; }

		public DOPaidOrder() { }

		public DOPaidOrder(DOOrder order)
		{
			OrderId = order.OrderId;
			Version = order.Version;
			// Shares the order's list object rather than copying it, so later changes to that list
			// show here too.
			Entities = order.Entities;
			Type = order.Process.Type;
			Address = order.Address + " " + order.Address2;
			StatusString = order.StatusString;
			// The stored total includes the tip at the order's selected percentage.
			Total = order.GetTotal(order.SelectedTipPercent);
			Date = order.OrderDate;
			TimeFrom = order.OrderTimeFrom;
			TimeTo = order.OrderTimeTo;
			DeliveryServicePhoneToShow = order.DeliveryServicePhoneToShow;
			DeliveryServicePhoneToCall = order.DeliveryServicePhoneToCall;
		}

		internal void ResetOrderInformation()
		{
			Entities = new List<DOCartPosition>();
		}

		public MainScreenElementType GetScreenCardType(ApplicationScreenType type = ApplicationScreenType.Default)
		{
			return MainScreenElementType.DOOrderStatusCard;
		}

		public string GetFormattedNumber()
		{
			return "#" + PosId;
		}

		/// <summary>
		/// TakeOut and EatIn get their own headers; every other type, not only Delivery, gets the
		/// delivery header, followed by a space and "#" plus PosId.
		/// </summary>
		public string GetFormattedNumberText()
		{
			if (Type == DOProcess.Types.TakeOut)
			{
				return I18N.ORDER_NUMBER_HEADER_PICK_UP + " " + GetFormattedNumber();
			}
			if (Type == DOProcess.Types.EatIn)
			{
				return I18N.ORDER_NUMBER_HEADER_EAT_IN + " " + GetFormattedNumber();
			}

			return I18N.ORDER_NUMBER_HEADER_DELIVERY + " " + GetFormattedNumber();
		}

		/// <summary>
		/// EatIn shares the pick-up header, and types other than the three named ones give an empty
		/// string.
		/// </summary>
		public string OrderTimeHeader
		{
			get
			{
				if (Type == DOProcess.Types.TakeOut)
				{
					return I18N.PICKUP_TIME_HEADER;
				}
				if (Type == DOProcess.Types.EatIn)
				{
					return I18N.PICKUP_TIME_HEADER;
				}
				if (Type == DOProcess.Types.Delivery)
				{
					return I18N.DELIVERY_TIME_HEADER;
				}
				return "";
			}
		}

		/// <summary>
		/// Delivery shows a "from - to" range and other types show only the start, both in the
		/// current culture's short time pattern. Then comes ", " and the date as abbreviated month
		/// and day.
		/// </summary>
		public string GetFormattedTimeValue()
		{
			string text = "";
            if (Type == DOProcess.Types.Delivery)
            {
                text = TimeFrom.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern) + " - " + TimeTo.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
            }
            else
            {
                text = TimeFrom.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
            }
            text += ", " + Date.ToString("MMM d");
			return text;
		}

		public List<DOCartPosition> GetCartItemsList()
		{
			return Entities;
		}

		public string GetDetails()
		{
			return OrderTimeHeader + " " + GetFormattedTimeValue();
		}

		public void ShowFullInformation()
		{
			LpBackend.Instance.Frontend.ShowDOOrderScreen(this);
		}

		/// <summary>
		/// Sums line totals of gift lines only, which are points; menu lines are ignored.
		/// </summary>
		public decimal GetPointsSummary()
		{
			return Entities.Where(arg => arg.Position is DOGiftPosition).Sum(entity => entity.GetTotalPrice());
		}

		/// <summary>
		/// The money part appears only when a menu line exists, with a "  +  " separator when
		/// points are positive. The points part appears when a gift line exists and sets
		/// needToShowPointsSym. For example, a total of 12.50 with 30 points gives the formatted
		/// total, the separator, then "30".
		/// </summary>
		public string GetFormattedSummary(out bool needToShowPointsSym)
		{
			decimal total = Total;
			decimal points = GetPointsSummary();
			string text = "";
			needToShowPointsSym = false;
			if (Entities.Where(arg => arg.Position is DOMenuPosition).Count() > 0)
			{
				text += DOEngine.FormatPriceString(total);
				if (points > 0)
				{
					text += "  +  ";
				}
			}
			if (Entities.Where(arg => arg.Position is DOGiftPosition).Count() > 0)
			{
				text += points;
				needToShowPointsSym = true;
			}
			return text;
		}

		/// <summary>
		/// Sorts descending by OrderId: first 10 against second 7 returns -1, so 10 comes first;
		/// equal ids give 0.
		/// </summary>
		public static int PriorityComparator(DOPaidOrder first, DOPaidOrder second)
		{
			if (first.OrderId != second.OrderId)
			{
				if (first.OrderId > second.OrderId)
				{
					return -1;
				}
				else
				{
					return 1;
				}
			}
			return 0;
		}
	}
}
