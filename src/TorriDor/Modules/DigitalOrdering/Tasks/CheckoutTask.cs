/*
 * Builds the checkout request from the current digital order, posts it to the "checkout" endpoint
 * and, when the server accepts it, stores the returned details on the order. GenerateRequest uses
 * the process type to decide whether to send a delivery address and time window or an outlet id.
 * It adds payment totals and two item lists, split by position type. WriteCardPositionInfo writes
 * each cart position with its modifier groups and uses GetModifiersPriceInGroup to spread a
 * group's free allowance over its modifiers. On acceptance, Execute saves a paid-order snapshot
 * into the engine's order list and writes the engine to the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.LogFolder;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace TorriDor.Modules.DigitalOrdering.Tasks
{
	public class CheckoutTask
	{
		public string GenerateRequest()
		{
			var order = LpBackend.Instance.DOEngine.CurrentOrder;

			var request = new JsonObject();
			request.Add("clientId", Engine.Instance.Model.ClientId);
			request.Add("processId", order.ProcessId);

			//доставка
			if (order.Process.Type == DOProcess.Types.Delivery)
			{
				request.Add("address", order.Address);
				request.Add("address2", order.Address2);
			}

			//самовывоз / в заведении
			if (order.Process.Type == DOProcess.Types.TakeOut || order.Process.Type == DOProcess.Types.EatIn)
			{
				request.Add("outletId", order.OutletId);
			}

			//complete order time
			var completeOrderTime = new JsonObject();
			completeOrderTime.Add("type", order.CompleteOrderType == DOOrder.CompleteOrderTypes.Asap ? "ASAP" : "CUSTOM");

			if (order.CompleteOrderType == DOOrder.CompleteOrderTypes.Asap)
			{
				// For ASAP orders the date sent is AsapTime, and it is written back onto the
				// order, so building the request changes the order's OrderDate.
				order.OrderDate = order.AsapTime;
			}

			// The date is formatted as dd.MM.yyyy and the times as HH:mm. Only delivery sends
			// timeTo; take-out and eat-in send just the start time.
			completeOrderTime.Add("date", order.OrderDate.ToString("dd.MM.yyyy"));
			completeOrderTime.Add("timeFrom", order.OrderTimeFrom.ToString("HH:mm"));

			if (order.Process.Type == DOProcess.Types.Delivery)
			{
				completeOrderTime.Add("timeTo", order.OrderTimeTo.ToString("HH:mm"));
			}

			request.Add("completeOrderTime", completeOrderTime);

			//filled form
			if (order.Form != null)
			{
				request.Add("filledFormId", order.FilledFormToken);
			}

			//payment
			var payment = new JsonObject();
			payment.Add("type", order.PaymentTypeStr);
			payment.Add("subtotal", order.GetSubtotal());
			// The tip is sent as the selected percentage, and the same percentage is passed to
			// GetTotal.
			payment.Add("tip", order.SelectedTipPercent);

			if (order.Process.Type == DOProcess.Types.Delivery)
			{
				payment.Add("deliveryFee", order.GetDeliveryFee());
			}

			payment.Add("tax", order.GetTax());
			payment.Add("total", order.GetTotal(order.SelectedTipPercent));

			request.Add("payment", payment);

			// Positions are split by the runtime type of Position, so a position that is neither a
			// DOMenuPosition nor a DOGiftPosition appears in neither list.
			request.Add("items", WriteCardPositionInfo(order.GetCartItemsList().Where(arg => arg.Position is DOMenuPosition)));
			request.Add("gifts", WriteCardPositionInfo(order.GetCartItemsList().Where(arg => arg.Position is DOGiftPosition)));

			return request.ToString();
		}

		private JsonArray WriteCardPositionInfo( IEnumerable<DOCartPosition> positions )
		{
			var array = new JsonArray();

			foreach (var cartPosition in positions)
			{
				var item = new JsonObject();
				item.Add("id", cartPosition.Id);
				item.Add("count", cartPosition.Count);
				item.Add("price", cartPosition.Position.Price);

				// A gift sends only the first of its linked item ids as "item-id". A gift whose
				// link list is null or empty has no "item-id" field.
				if (cartPosition.Position is DOGiftPosition &&
				    ( cartPosition.Position as DOGiftPosition ).LinkedPresent.DigitalOrderingLinkedItems != null &&
				    ( cartPosition.Position as DOGiftPosition ).LinkedPresent.DigitalOrderingLinkedItems.Count > 0)
				{
					item.Add("item-id", ( cartPosition.Position as DOGiftPosition ).LinkedPresent.DigitalOrderingLinkedItems[0]);
				}

				var groupModifiers = new JsonArray();

				foreach (var modifierGroup in cartPosition.Modifiers)
				{
					// Modifiers maps each group id to the modifiers chosen in it. The price
					// written for each modifier is what is charged after the group's free
					// allowance.
					var modifersInGroupCalcPrices = GetModifiersPriceInGroup(modifierGroup.Key, modifierGroup.Value, cartPosition.Position);

					var gmObject = new JsonObject();
					gmObject.Add("id", modifierGroup.Key);

					var modifiers = new JsonArray();

					foreach (KeyValuePair<int, decimal> d in modifersInGroupCalcPrices)
					{
						var mObject = new JsonObject();
						mObject.Add("id", d.Key);
						mObject.Add("price", d.Value);

						modifiers.Add(mObject);
					}

					gmObject.Add("modifiers", modifiers);

					groupModifiers.Add(gmObject);
				}

				item.Add("modifiersGroups", groupModifiers);

				array.Add(item);
			}

			return array;
		}

		/// <summary>
		/// Returns a map from modifier id to charged price for one modifier group on one position,
		/// in the order of the modifiers list. A modifier id that appears twice in the list makes
		/// Dictionary.Add throw. A FreeType value that matches none of the three cases returns an
		/// empty map.
		/// </summary>
		private Dictionary<int, decimal> GetModifiersPriceInGroup( int gmid, List<DOModifier> modifiers, DOPosition position )
		{
			Dictionary<int, decimal> res = new Dictionary<int, decimal>();

			DOGroupModifier gm =
				Engine.Instance.DOEngine.GroupModifiers
						.FirstOrDefault(arg => arg.Id == gmid);

			var freeType = gm.FreeType(position);

			switch (freeType)
			{
				case DOGroupModifierSetting.FreeTypes.None:

					foreach (var modifier in modifiers)
					{
						res.Add(modifier.Id, modifier.Price);
					}

					break;
				case DOGroupModifierSetting.FreeTypes.Price:

					// The free amount is used up in list order. Example: an allowance of 5 with
					// modifiers priced 3, 4 and 2 gives 0 (2 left), then 4 - 2 = 2 (0 left), then
					// the full 2.
					decimal remainingFreePrice = gm.FreePrice(position);

					foreach (DOModifier arg in modifiers)
					{
						if (remainingFreePrice > 0)
						{
							// A price equal to the remaining allowance is charged 0 and ends the
							// allowance.
							if (arg.Price >= remainingFreePrice)
							{
								res.Add(arg.Id, arg.Price - remainingFreePrice);
								remainingFreePrice = 0;
							}
							else
							{
								remainingFreePrice = remainingFreePrice - arg.Price;
								res.Add(arg.Id, 0);
							}
						}
						else
						{
							res.Add(arg.Id, arg.Price);
						}
					}

					break;
				case DOGroupModifierSetting.FreeTypes.Quantity:

					// The first "free" modifiers in list order cost 0 and the rest cost full
					// price. For example, free = 2 with three modifiers gives 0, 0 and the third's
					// price. Take and Skip handle a count above the list size, so all modifiers
					// are free then.
					var free = gm.FreeQuantity(position);

					var firstModifiers = modifiers.Take(free);
					var secondModifiers = modifiers.Skip(free);

					foreach (DOModifier arg in firstModifiers)
					{
						res.Add(arg.Id, 0);
					}

					foreach (DOModifier arg in secondModifiers)
					{
						res.Add(arg.Id, arg.Price);
					}

					break;
			}

			return res;
		}

		public async Task<bool> Execute()
		{
			try
			{
				LpLogger.LOG_I("DO CheckoutTask started");
				// SendPostRequest returns null when the response is not a string, which is treated
				// as a failed send.
				string s = await DOServerRequester.SendPostRequest(GenerateRequest(), "checkout");

				if (s == null)
				{
					LpLogger.LOG_W("Cannot send DO checkout");
					return false;
				}

				var json = JObject.Parse(s);
				// A missing "accepted" key makes ToString throw. The catch below then returns
				// false.
				var accepted = Convert.ToBoolean(json["accepted"].ToString());
				var success_message = json["resultText"] != null ? (string)(json["resultText"]) : "";

				if (accepted)
				{
					// orderId and version are required on an accepted response. If version fails,
					// OrderId has already been set by then.
					LpBackend.Instance.DOEngine.CurrentOrder.OrderId = Convert.ToInt32(json["orderId"].ToString());
					LpBackend.Instance.DOEngine.CurrentOrder.Version = Convert.ToInt64(json["version"].ToString());

					if (json["statusString"] != null)
					{
						LpBackend.Instance.DOEngine.CurrentOrder.StatusString = (string)json["statusString"];
					}

					if (json["deliveryServicePhone"] != null)
					{
						// dialFormat is kept for calling and visibleFormat for display.
						LpBackend.Instance.DOEngine.CurrentOrder.DeliveryServicePhoneToCall = (string)json["deliveryServicePhone"]["dialFormat"];
						LpBackend.Instance.DOEngine.CurrentOrder.DeliveryServicePhoneToShow = (string)json["deliveryServicePhone"]["visibleFormat"];
					}

					// The snapshot is built after the server fields are written onto the current
					// order.
					var paidOrder = new DOPaidOrder(LpBackend.Instance.DOEngine.CurrentOrder);
					paidOrder.SuccessMessage = success_message;

					// Any earlier entry with the same order id is removed first, so the list holds
					// one entry for this id after a resubmit.
					Engine.Instance.DOEngine.Orders.RemoveAll(arg => arg.OrderId == paidOrder.OrderId);
					Engine.Instance.DOEngine.Orders.Add(paidOrder);

					// SaveMenu writes the whole DOEngine, so the updated Orders list is written to
					// the cache as well.
					DOCache.SaveMenu();
				}

				return accepted;
			}
			catch (Exception e)
			{
				// Every failure, including malformed JSON and missing fields, is reported as not
				// accepted.
				LpLogger.LOG_W("Cannot send DO checkout because of an exception", e);
				return false;
			}
		}
	}
}
