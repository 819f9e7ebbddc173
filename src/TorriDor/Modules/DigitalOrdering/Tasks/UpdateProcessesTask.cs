/*
 * Downloads the DO process configuration for this client and rebuilds the engine's process list
 * from it. Execute reads the version and title, then each process's type, id, form, default
 * settings, outlets or districts, and per-zone custom settings. ParseSettings writes one settings
 * object onto a zone. It runs first for the process defaults, which are copied into each outlet or
 * district, and then again for each zone named in the custom settings, so overrides replace only
 * the keys they contain. Any failure empties the process list; success saves the menu cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.LogFolder;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace TorriDor.Modules.DigitalOrdering.Tasks
{
	public class UpdateProcessesTask
	{

		public string GenerateRequest()
		{
			var data = new JsonObject();
			data.Add("clientId", Engine.Instance.Model.ClientId);

			return data.ToString();
		}

		/// <summary>
		/// Only keys present in the JSON are written; absent ones keep the zone's current value.
		/// Checkout and general settings apply to any zone, but deliverySettings only apply to a
		/// DODistrict. Numbers are parsed from strings, and a bad value throws to the caller.
		/// </summary>
		private void ParseSettings(JToken defaultRoot, ref BaseDOZone defaultZone)
		{
			
			if (defaultRoot["checkout"] != null)
			{
				var checkoutSettings = defaultRoot["checkout"];
				if (checkoutSettings["tax"] != null)
					defaultZone.Tax = decimal.Parse((string)checkoutSettings["tax"], CultureInfo.InvariantCulture);

				if (checkoutSettings["minimalOrderSum"] != null)
					defaultZone.MinimalOrderSum = decimal.Parse((string)checkoutSettings["minimalOrderSum"], CultureInfo.InvariantCulture);

				if (checkoutSettings["defaultTip"] != null)
					defaultZone.DefaultTip = int.Parse((string)checkoutSettings["defaultTip"]);

				if (checkoutSettings["tips"] != null)
					defaultZone.Tips = checkoutSettings["tips"].Values<int>().ToList();

				if (checkoutSettings["paymentTypes"] != null)
					defaultZone.PaymentTypes = ParsePaymentTypes(checkoutSettings["paymentTypes"].Values<string>().ToList());
			}

			if (defaultRoot["deliverySettings"] != null && defaultZone is DODistrict)
			{
				var deliverySettings = defaultRoot["deliverySettings"];
				if (deliverySettings["feePercent"] != null)
					(defaultZone as DODistrict).FeePercent = int.Parse((string)deliverySettings["feePercent"]);

				if (deliverySettings["feeFix"] != null)
					(defaultZone as DODistrict).FeeFix = decimal.Parse((string)deliverySettings["feeFix"], CultureInfo.InvariantCulture);

				if (deliverySettings["minimalOrderSumForZeroFee"] != null)
					(defaultZone as DODistrict).MinimalOrderSumForZeroFee = decimal.Parse((string)deliverySettings["minimalOrderSumForZeroFee"], CultureInfo.InvariantCulture);

				if (deliverySettings["timeInterval"] != null)
					(defaultZone as DODistrict).TimePickerInterval = int.Parse((string)deliverySettings["timeInterval"]);
			}

			if (defaultRoot["enableOrderWhileNotWorking"] != null)
				defaultZone.EnableOrderWhileNotWorking = Convert.ToBoolean((string)defaultRoot["enableOrderWhileNotWorking"]);

			if (defaultRoot["defaultExecutionTime"] != null)
				defaultZone.DefaultExecutionTime = int.Parse((string)defaultRoot["defaultExecutionTime"]);

			if (defaultRoot["peakHours"] != null)
				defaultZone.PeakHours = ParsePeakHours(defaultRoot["peakHours"] as JArray);

			if (defaultRoot["workingHours"] != null)
				defaultZone.WorkingDays = ParseWorkingDays(defaultRoot["workingHours"] as JArray);

			// Runs even when peakHours is absent, so peak intervals are rebuilt from whatever
			// PeakHours the zone already holds.
			defaultZone.SetupPeakIntervals(defaultZone.PeakHours);
		}

		/// <summary>
		/// Groups intervals by exact day string. For example,
		/// [{"days":["MON","TUE"],"from":"09:00","duration":480},{"days":["MON"],"from":"20:00","duration":60}]
		/// gives MON two intervals and TUE one.
		/// </summary>
		private List<WorkingDay> ParseWorkingDays(JArray root)
		{
			var result = new List<WorkingDay>();
			foreach (var itemObj in root)
			{
				var days = itemObj["days"].Values<string>().ToList();
				var from = itemObj["from"].ToString();
				var duration = int.Parse((string)itemObj["duration"]);

				foreach (var day in days)
				{
					var existingWorkingDay = result.FirstOrDefault(arg => arg.DayStr == day);
					if (existingWorkingDay == null)
					{
						existingWorkingDay = new WorkingDay { DayStr = day };
						result.Add(existingWorkingDay);
					}

					existingWorkingDay.Intervals.Add(new WorkingDayInterval()
					{
						Duration = duration,
						FromStr = from
					});
				}
			}

			return result;
		}

		/// <summary>
		/// Unlike working days, entries are not grouped: the same input as above gives three
		/// tuples, one per day listed.
		/// </summary>
		private List<Tuple<string, PeakInterval>> ParsePeakHours(JArray root)
		{
			var result = new List<Tuple<string, PeakInterval>>();

			foreach (var itemObj in root)
			{
				var days = itemObj["days"].Values<string>().ToList();
				var from = itemObj["from"].ToString();
				var duration = int.Parse((string)itemObj["duration"]);
				var executionTime = int.Parse((string)itemObj["executionTime"]);

				foreach(var day in days)
				{
					result.Add(new Tuple<string, PeakInterval>(day, new PeakInterval()
					{
						FromStr = from,
						Duration = duration,
						ExecutionTime = executionTime
					}));
				}

			}

			return result;
		}

		/// <summary>
		/// Unknown names are silently dropped. Order and duplicates are kept.
		/// </summary>
		private List<DOEngine.PaymentTypes> ParsePaymentTypes(List<string> paymentTypes)
		{
			var result = new List<DOEngine.PaymentTypes>();

			foreach (var paymentType in paymentTypes)
			{
				switch (paymentType)
				{
					case "BANK_CARD_APP": result.Add(DOEngine.PaymentTypes.BankCardApp); break;
					case "BANK_CARD_COURIER": result.Add(DOEngine.PaymentTypes.BankCardCourier); break;
					case "CACHE_COURIER": result.Add(DOEngine.PaymentTypes.CacheCourier); break;
					case "APPLE_PAY": result.Add(DOEngine.PaymentTypes.ApplePay); break;
					case "ANDROID_PAY": result.Add(DOEngine.PaymentTypes.AndroidPay); break;
				}
			}

			return result;
		}

		public async Task<bool> Execute()
		{
			try
			{
				// запрашиваем информацию о процессах DO
				LpLogger.LOG_I("DO UpdateProcessesTask started");
				var str = await DOServerRequester.SendPostRequest(GenerateRequest(), "processes");

				if (str == null)
				{
					LpLogger.LOG_W("Cannot update DO processes");
					return false;
				}

				var engine = Engine.Instance.DOEngine;
				var root = JObject.Parse(str);

				// Version and title are read before any process. A missing or non-numeric version
				// throws, and the catch below empties the list.
				engine.ProcessesVersion = long.Parse((string)root["version"]);
				engine.ProcessesTitle = (string)root["title"];

				var processesObjArr = root["processes"] as JArray;
				// The list is replaced before parsing. If parsing fails partway, the catch swaps
				// it for an empty one, but the version and title set above stay.
				engine.Processes = new List<DOProcess>();

				foreach (var processObj in processesObjArr)
				{
					var process = new DOProcess();

					// определение типа процесса
					if ((string)processObj["type"] != null)
					{
						// An unknown or missing type leaves the process's default Type. Such a
						// process gets neither outlets nor districts, but it is still added.
						var type = (string)processObj["type"];
						switch (type)
						   {
							case "DELIVERY": process.Type = DOProcess.Types.Delivery; break;
							case "PICKUP": process.Type = DOProcess.Types.TakeOut; break;
							case "EAT_IN": process.Type = DOProcess.Types.EatIn; break;
						}
					}

					// id, title, description, priority
					process.Id = int.Parse((string)processObj["id"]);
					process.Title = (string)processObj["title"];
					process.Description = (string)processObj["description"];

					// Id and priority are required; a missing or non-numeric value throws and
					// fails the whole update.
					process.Priority = int.Parse((string)processObj["priority"]);


					// checkout
					if (processObj["form"] != null)
					{
						process.FormId = int.Parse((string)processObj["form"]["id"]);
						process.FormVersion = long.Parse((string)processObj["form"]["version"]);
					}

					// Stays null without defaultSettings, in which case outlets and districts
					// start from plain new objects.
					BaseDOZone defaultZone = null;

					// default settings
					if (processObj["defaultSettings"] != null)
					{
						var defaultSettings = processObj["defaultSettings"];
						// Picking the zone class by process type is what lets the copies below
						// match: outlets copy only a DOOutlet default, and districts copy only a
						// DODistrict one.
						if (process.Type == DOProcess.Types.Delivery)
							defaultZone = new DODistrict();
						else defaultZone = new DOOutlet();

						ParseSettings(defaultSettings, ref defaultZone);
					}

					// outlets
					if (process.Type == DOProcess.Types.TakeOut || process.Type == DOProcess.Types.EatIn)
					{
						if (processObj["outlets"] != null)
						{
							process.Outlets = new List<DOOutlet>();
							foreach (var outletId in processObj["outlets"].Values<int>().ToList())
							{
								var outlet = new DOOutlet();
								if (defaultZone is DOOutlet)
									outlet = new DOOutlet(defaultZone as DOOutlet);
								outlet.Id = outletId;
								process.Outlets.Add(outlet);
							}
						}
					}

					// districts
					if (process.Type == DOProcess.Types.Delivery)
					{
						if (processObj["districts"] != null)
						{
							var deliveryZonesArr = processObj["districts"] as JArray;
							process.Districts = new List<DODistrict>();
							foreach (var districtObj in deliveryZonesArr)
							{
								var district = new DODistrict();

								if (defaultZone is DODistrict)
									district = new DODistrict(defaultZone as DODistrict);

								// zipCodes wins over points; a district with both keeps only the
								// zip codes. Coordinates are parsed with invariant culture, so
								// "55.75" uses a dot.
								district.Id = int.Parse((string)districtObj["id"]);
								if (districtObj["zipCodes"] != null)
									district.ZipCodes = districtObj["zipCodes"].Values<int>().ToList();
								else if (districtObj["points"] != null)
								{
									var pointsArr = districtObj["points"] as JArray;
									district.Points = new List<DOPolygonePoint>();
									foreach (var pointObj in pointsArr)
									{
										var point = new DOPolygonePoint();
										point.Latitude = double.Parse((string)pointObj["lat"], CultureInfo.InvariantCulture);
										point.Longitude = double.Parse((string)pointObj["lon"], CultureInfo.InvariantCulture);
										district.Points.Add(point);
									}
								}

								process.Districts.Add(district);
							}
						}
					}

					// custom settings
					if (processObj["customSettings"] != null)
					{
						// Any failure here is swallowed, so overrides applied before the failure
						// stay and the process is still added. Ids with no matching zone are
						// skipped.
						try
						{							
							var customSettingsArr = processObj["customSettings"] as JArray;
							foreach (var itemObj in customSettingsArr)
							{
								// districts
								// outlets
								foreach (var itemId in itemObj[process.Type == DOProcess.Types.Delivery ? "districtsIds" : "outletsIds"].Values<int>().ToList())
								{
									// The ids key follows the process type: "districtsIds" for
									// delivery, and "outletsIds" for anything else.
									var itemZone = process.Type == DOProcess.Types.Delivery ? 
										process.Districts.FirstOrDefault(arg => arg.Id == itemId) as BaseDOZone
										: process.Outlets.FirstOrDefault(arg => arg.Id == itemId);

									if (itemZone != null)
									{
										ParseSettings(itemObj, ref itemZone);
									}
								}
							}
						} catch { }
					}

					engine.Processes.Add(process);
				}

				// The cache is saved only after every process has parsed.
				DOCache.SaveMenu();
			} catch(Exception ex)
			{
				// On any error the engine is left with an empty process list rather than partial
				// data.
				Engine.Instance.DOEngine.Processes = new List<DOProcess>();
				LpLogger.LOG_W("Cannot update DO processes because of an exception", ex);
				return false;
			}

			return true;
		}
	}
}
