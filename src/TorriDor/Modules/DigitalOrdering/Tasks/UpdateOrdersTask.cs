/*
 * Polls the DO server for the state of the orders the engine already knows and merges the reply
 * into the engine's order list. GenerateRequest sends each known order's id and version, and
 * Execute repeats the request up to repeatCount times. In each reply, orders whose state is not
 * ACTIVE are removed, and the rest are updated in place or added. Polling stops early once the
 * paid order has a POS id, or once no order lacks one. Every exit except an error saves the menu
 * cache and refreshes the main screen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BackendLibrary;
using BackendLibrary.Backend.PaymentProcessing;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.LogFolder;
using Newtonsoft.Json.Linq;
using RestSharp;
using System.Threading;
using System.Threading.Tasks;

namespace TorriDor.Modules.DigitalOrdering.Tasks
{
	public class UpdateOrdersTask : IPaymentProcessingTask
	{

		/// <summary>
		/// Builds a body such as {"clientId":…, "orders":[{"id":7,"version":3}]}, with one entry
		/// per order in the engine's list.
		/// </summary>
		public string GenerateRequest()
		{
			var data = new JsonObject();
			data.Add("clientId", Engine.Instance.Model.ClientId);

			var orders = new JsonArray();
			foreach(var order in Engine.Instance.DOEngine.Orders)
			{
				var orderItem = new JsonObject();
				orderItem.Add("id", order.OrderId);
				orderItem.Add("version", order.Version);

				orders.Add(orderItem);
			}

			data.Add("orders", orders);
			return data.ToString();
		}

		/// <summary>
		/// paidOrderId names the order whose POS id ends polling with true. The default of -1 only
		/// triggers that if some order has that id.
		/// </summary>
		public async Task<bool> Execute(int waitTimeSeconds, int repeatCount, int paidOrderId = -1)
		{
			for(var i = 0; i < repeatCount; i++)
			{
				// The wait comes before each request, so even the first attempt is delayed and
				// repeatCount of zero or less sends nothing but still saves and returns true.
				// Example: waitTimeSeconds 5 and repeatCount 3 wait up to 15 seconds. The delay is
				// awaited, so the calling thread is not held.
				await Task.Delay(waitTimeSeconds * 1000);

				try
				{
					// запрашиваем информацию о заказах DO
					LpLogger.LOG_I("DO UpdateOrdersTask started");

					// A missing engine ends polling with false, without saving or refreshing.
					var doEngine = Engine.Instance.DOEngine;
					if (doEngine == null)
						return false;

					var str = await DOServerRequester.SendPostRequest(GenerateRequest(), "orders");

					if (str == null)
					{
						LpLogger.LOG_W("Cannot update DO orders");
						return false;
					}

					var engine = LpBackend.Instance.DOEngine;
					var root = JObject.Parse(str);
					// A reply without an "orders" array makes this loop throw. The catch below
					// then ends the task with false.
					foreach (var order in root["orders"] as JArray)
					{
						var orderId = int.Parse((string)order["id"]);
						var version = long.Parse((string)order["version"]);

						// Any state other than "ACTIVE", including a missing one, counts as
						// deleted, and the order is dropped from the list.
						var state = ParseState((string)order["state"]);
						var existsOrder = engine.Orders.FirstOrDefault(o => o.OrderId == orderId);
						if (state == DOEntityState.Deleted)
						{
							// remove here
							if (existsOrder != null)
								engine.Orders.Remove(existsOrder);

							continue;
						}

						// A known order is refilled in place, so the same object stays in the
						// list. A new one is only added after its id and version are set.
						if (existsOrder != null)
							existsOrder.ResetOrderInformation();
						else
							existsOrder = new DOPaidOrder();

						existsOrder.OrderId = orderId;

						// An unknown or missing processType leaves Type as it was.
						if ((string)order["processType"] != null)
						{
							var type = (string)order["processType"];
							switch (type)
							{
								case "DELIVERY": existsOrder.Type = DOProcess.Types.Delivery; break;
								case "PICKUP": existsOrder.Type = DOProcess.Types.TakeOut; break;
								case "EAT_IN": existsOrder.Type = DOProcess.Types.EatIn; break;
							}
						}

                        if (order["posId"] != null)
                        {
                            existsOrder.PosId = (string)order["posId"];
                        }

						existsOrder.Version = version;
						// The lookup is by id, so an order refilled in place is not added twice.
						if (!engine.Orders.Any(o => o.OrderId == orderId))
                        {
							engine.Orders.Add(existsOrder);
                        }
						existsOrder.StatusString = (string)order["statusString"];
						existsOrder.Address = (string)order["address"];
						existsOrder.Date = DateTime.ParseExact((string)order["date"], "dd.MM.yyyy", CultureInfo.InvariantCulture);
						// A time-only format yields today's date with that time. timeTo is
						// optional, but timeFrom, date and total are required.
						existsOrder.TimeFrom = DateTime.ParseExact((string)order["timeFrom"], "HH:mm", CultureInfo.InvariantCulture);
						if(order["timeTo"] != null)
							existsOrder.TimeTo = DateTime.ParseExact((string)order["timeTo"], "HH:mm", CultureInfo.InvariantCulture);
						existsOrder.Total = Convert.ToDecimal((string)order["total"], CultureInfo.InvariantCulture);

						// Positions are rebuilt from scratch on each poll, so repeated polls do
						// not pile up duplicate items.
						existsOrder.Entities = new List<DOCartPosition>();
						foreach (var item in order["items"] as JArray)
						{
							var name = (string)item["title"];
							var quantity = int.Parse((string)item["count"]);
							var price = Convert.ToDecimal((string)item["price"], CultureInfo.InvariantCulture);

							var modifiers = new List<string>();
							if (item["modifiers"] != null)
								modifiers = item["modifiers"].Values<string>().ToList();

							var doPositionTemp = new DOMenuPosition
							{ };
							var newItem = new DOCartPosition(doPositionTemp, quantity, name, price, modifiers);
							existsOrder.Entities.Add(newItem);
						}

						// Both "items" and "gifts" must be arrays; if either is missing, the
						// update throws. A gift price must be a whole number: "10" parses, "10.5"
						// throws.
						foreach (var item in order["gifts"] as JArray)
						{
							var name = (string)item["title"];
							var quantity = int.Parse((string)item["count"]);
							var price = Convert.ToInt32((string)item["price"]);

							var modifiers = new List<string>();
							if (item["modifiers"] != null)
								modifiers = item["modifiers"].Values<string>().ToList();

							var doPositionTemp = new DOGiftPosition(name, price)
							{ };
							var newItem = new DOCartPosition(doPositionTemp, quantity, name, price, modifiers);
							existsOrder.Entities.Add(newItem);
						}
					}

					var paidOrder = engine.Orders.FirstOrDefault(arg => paidOrderId == arg.OrderId);
					if (paidOrder != null && !string.IsNullOrWhiteSpace(paidOrder.PosId))
                    {
						DOCache.SaveMenu();
						LpBackend.Instance.Frontend.UpdateMainScreen(true);
						return true;
					}

					// This is true when every order has a POS id, including when the list is
					// empty. Polling then stops with false.
					if (!engine.Orders.Any(arg => string.IsNullOrWhiteSpace(arg.PosId)))
                    {
						DOCache.SaveMenu();
						LpBackend.Instance.Frontend.UpdateMainScreen(true);
						return false;
					}
				}
				catch (Exception ex)
				{
					// Any exception ends all remaining attempts with false, without saving or
					// refreshing.
					LpLogger.LOG_W("Cannot update DO orders because of an exception", ex);
					return false;
				}
			}

			// Reached when every attempt ran without an early return, or when repeatCount was zero
			// or less.
			DOCache.SaveMenu();
			LpBackend.Instance.Frontend.UpdateMainScreen(true);

			return true;
		}

		/// <summary>
		/// Only "ACTIVE" maps to Active. Every other value, including null, maps to Deleted.
		/// </summary>
		private DOEntityState ParseState(string state) {
			switch (state)
			{
				case "ACTIVE": return DOEntityState.Active;
				default: return DOEntityState.Deleted;
			}
		}
	}
}
