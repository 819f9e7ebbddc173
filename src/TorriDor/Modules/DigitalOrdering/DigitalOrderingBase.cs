/*
 * Models digital-ordering zones and their weekly schedules as data contracts, and answers time
 * questions against LpDateTime.PartnerNow. A zone's WorkingDays hold opening and peak intervals,
 * each an "HH:mm" start plus a number of minutes. SetupPeakIntervals attaches PeakHours to those
 * days, as the DOOutlet copy constructor does. GetCurrentPeakInterval yields preparation minutes,
 * GetDateControlValues turns them into date-picker entries, and GetDeliveryTimeMin reads an entry
 * back; IsOrderingAvailable judges the same schedule.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;

namespace TorriDor.Modules.DigitalOrdering
{
	[Serializable]
	[DataContract]
	public abstract class BaseDOEntity
	{
		[DataMember]
		public int Id { get; set; }
		[DataMember]
		public DOEntityState State { get; set; }
		[DataMember]
		public long Version { get; set; }
	}

	[Serializable]
	[DataContract]
	public abstract class BaseDOZone
	{
		[DataMember]
		public int Id { get; set; }
		[DataMember]
		public decimal MinimalOrderSum { get; set; }
		[DataMember]
		public bool EnableOrderWhileNotWorking { get; set; }
		[DataMember]
		public decimal Tax { get; set; }
		[DataMember]
		public int DefaultExecutionTime { get; set; }
		[DataMember]
		public List<int> Tips { get; set; }
		[DataMember]
		public int DefaultTip { get; set; }
		[DataMember]
		public int TimePickerInterval { get; set; }
		[DataMember]
		public List<DOEngine.PaymentTypes> PaymentTypes { get; set; }
		[DataMember]
		public List<WorkingDay> WorkingDays { get; set; }

		/// <summary>
		/// Pairs of a day code and an interval, matched against WorkingDay.DayStr; it has no
		/// DataMember attribute, so data-contract serialization skips it.
		/// </summary>
		public List<Tuple<string, PeakInterval>> PeakHours { get; set; }

		/// <summary>
		/// A null argument changes nothing. Otherwise every day's peak list is reset, then each
		/// pair goes to the first day with an equal DayStr; pairs for days not in WorkingDays are
		/// dropped.
		/// </summary>
		public void SetupPeakIntervals(List<Tuple<string, PeakInterval>> intervals)
		{
			if (intervals == null)
			{
				return;
			}
			foreach (var item in WorkingDays)
			{
				item.PeakIntervals = new List<PeakInterval>();
			}

			foreach (var interval in intervals)
			{
				var targetDay = WorkingDays.FirstOrDefault(arg => arg.DayStr == interval.Item1);
				if (targetDay != null)
				{
					targetDay.PeakIntervals.Add(interval.Item2);
				}
			}
		}

		/// <summary>
		/// WorkingDays is not created here; IsOrderingAvailable treats null as no schedule, while
		/// the other schedule methods iterate it directly.
		/// </summary>
		protected BaseDOZone()
		{
			Tax = 0;
			MinimalOrderSum = 0;
			EnableOrderWhileNotWorking = false;
			DefaultExecutionTime = 0;
			DefaultTip = 0;
			Tips = new List<int>();
			PaymentTypes = new List<DOEngine.PaymentTypes>();
			EnableOrderWhileNotWorking = false;
			DefaultExecutionTime = 0;
		}

		/// <summary>
		/// Looks up the picker entry by its label and returns that weekday's earliest opening time;
		/// if the entry falls on today's day of the month, the current order's ASAP time of day
		/// replaces it.
		/// </summary>
		public TimeSpan GetDeliveryTimeMin(string datePickerValue)
		{
			string defaultDate;
			var controlValues = GetDateControlValues(out defaultDate);

			var selectedKey = controlValues.Keys.ToList().FirstOrDefault(arg => arg == datePickerValue);
			var selectedDate = controlValues[selectedKey];
			var workingDay = WorkingDays.FirstOrDefault(arg => arg.Day == selectedDate.DayOfWeek);

			var earliestTime = workingDay.From;

			if (LpDateTime.PartnerNow.Day == selectedDate.Day)
			{
				earliestTime = Engine.Instance.DOEngine.CurrentOrder.AsapTime.TimeOfDay;
			}

			return earliestTime;
		}

		public bool IsOrderingAvailable()
		{
			string reasonDummy = null;
			return IsOrderingAvailable(out reasonDummy);
		}

		/// <summary>
		/// No schedule means open. Otherwise the first working day containing now decides: 15 or
		/// more minutes left in the current interval means open with no reason, and fewer but
		/// positive minutes gives a closing-soon notice. Example: 09:00 plus 600 minutes ends at
		/// 19:00, so at 18:50 ten minutes remain.
		/// </summary>
		public bool IsOrderingAvailable(out string unavailableReason)
		{
			DateTime time = LpDateTime.PartnerNow;
			if (WorkingDays == null || WorkingDays.Count <= 0)
			{
				unavailableReason = null;
				return true;
			}
			foreach (var day in WorkingDays)
			{
				if (day.IsDateTimeAvailable(time))
				{
					var workingInterval = day.GetDateTimeAvailableInterval(time);
					// Interval ends are inclusive, so exactly at To zero minutes remain and
					// EnableOrderWhileNotWorking decides the outcome.
					if (workingInterval != null && (workingInterval.To - time.TimeOfDay) < TimeSpan.FromMinutes(15))
					{
						var timeUnavailableMinutes = workingInterval.To - time.TimeOfDay;
						if (timeUnavailableMinutes.TotalMinutes > 0)
						{
							unavailableReason = I18N.TO_BE_CLOSED_AT(timeUnavailableMinutes);
							return true;
						}
						else if (EnableOrderWhileNotWorking)
						{
							unavailableReason = I18N.WE_WILL_PROCESS_YOUR_ORDER_LATER(this);
							return true;
						}
						else
						{
							unavailableReason = I18N.WE_CANNOT_PROCESS_YOUR_ORDER(this);
							return false;
						}
					}
					else
					{
						unavailableReason = null;
						return true;
					}
				}
			}

			if (EnableOrderWhileNotWorking)
			{
				unavailableReason = I18N.WE_WILL_PROCESS_YOUR_ORDER_LATER(this);
				return true;
			}

			unavailableReason = I18N.WE_CANNOT_PROCESS_YOUR_ORDER(this);
			return false;
		}

		/// <summary>
		/// Preparation minutes for now: DefaultExecutionTime, or the ExecutionTime of the first
		/// peak on today's working day that contains now, plus 3. Example: default 20 and a 12:00
		/// peak of 120 minutes with execution 40 give 43 at 12:30 and 23 at 15:00.
		/// </summary>
		public int GetCurrentPeakInterval()
		{
			var time = LpDateTime.PartnerNow;
			// Default
			var preparationTime = DefaultExecutionTime;
			foreach (var day in WorkingDays)
			{
				if (day.Day == time.DayOfWeek)
				{
					if (day.PeakIntervals.Count == 0)
					{
						preparationTime = DefaultExecutionTime;
					}
					else
					{
						// Peak interval time
						foreach (var interval in day.PeakIntervals)
						{
							if (time.TimeOfDay >= interval.From && time.TimeOfDay <= interval.To)
							{
								preparationTime = interval.ExecutionTime;
								break;
							}
						}

					}
				}
			}

			preparationTime += 3;

			return preparationTime;
		}



		/// <summary>
		/// Builds up to two label-to-start entries, beginning at now plus the preparation minutes.
		/// Each pass advances up to seven days to a weekday present in WorkingDays. Today is
		/// labelled TODAY if the start is inside or before one of its intervals, otherwise the next
		/// working day is used, and tomorrow is labelled TOMORROW.
		/// </summary>
		public Dictionary<string, DateTime> GetDateControlValues(out string defaultDate)
		{
			var resultDictionary = new Dictionary<string, DateTime>();

			var startDateTime = LpDateTime.PartnerNow.Add(TimeSpan.FromMinutes(GetCurrentPeakInterval()));
			
			bool isWorkingDayFound = false;

			for (int i_days = 0; i_days < 2; i_days++)
			{
				isWorkingDayFound = false;

				for (int i = 0; i < 7; i++)
				{
					foreach (var day in WorkingDays)
					{
						if (day.Day == startDateTime.DayOfWeek)
						{
							isWorkingDayFound = true;
							break;
						}
					}
					if (isWorkingDayFound)
					{
						break;
					}
					startDateTime = startDateTime.AddDays(1);
				}

				var key = startDateTime.ToString(CultureInfo.CurrentCulture.DateTimeFormat.MonthDayPattern);

				// Matches the day of the month only, not the full date.
				if (LpDateTime.PartnerNow.Day == startDateTime.Day)
				{
					var day = WorkingDays.FirstOrDefault(arg => arg.Day == startDateTime.DayOfWeek);

					if(day.IsDateTimeAvailable(startDateTime))
					{
						key = I18N.TODAY;
					}
					else if(day.Intervals.Any(arg => arg.From > startDateTime.TimeOfDay))
					{
						key = I18N.TODAY;
					}
					else
					{
						// Nothing is left today: restart from tomorrow at the current time,
						// dropping the preparation offset, and walk forward to the next working
						// weekday.
						startDateTime = LpDateTime.PartnerNow.AddDays(1);
						while (!WorkingDays.Any(arg => arg.Day == startDateTime.DayOfWeek))
						{
							startDateTime = startDateTime.AddDays(1);
						}
						key = LpDateTime.PartnerNow.AddDays(1).Day == startDateTime.Day ? I18N.TOMORROW : startDateTime.ToString(CultureInfo.CurrentCulture.DateTimeFormat.MonthDayPattern);
					}
				}
				else if (LpDateTime.PartnerNow.AddDays(1).Day == startDateTime.Day)
				{
					key = I18N.TOMORROW;
					startDateTime = LpDateTime.PartnerNow.AddDays(1);
				}

				// A label already present is skipped. Example: Monday 10:00 with 23 preparation
				// minutes, Monday open 09:00 to 18:00 and Tuesday working gives TODAY at Monday
				// 10:23 and TOMORROW at Tuesday 10:00.
				if (!resultDictionary.ContainsKey(key))
				{
					resultDictionary.Add(key, startDateTime);
				}

				startDateTime = startDateTime.AddDays(1);
			}

			defaultDate = resultDictionary.Keys.ElementAt(0);

			return resultDictionary;
		}
	}

	[Serializable]
	[DataContract]
	public class WorkingDay
	{
		[DataMember]
		public string DayStr { get; set; }

		[DataMember]
		public List<WorkingDayInterval> Intervals { get; set; }

		[DataMember]
		public List<PeakInterval> PeakIntervals { get; set; }

		/// <summary>
		/// Any value other than the seven codes, including null, yields Sunday.
		/// </summary>
		public DayOfWeek Day
		{
			get
			{
				switch (DayStr)
				{
					case "mon":
						return DayOfWeek.Monday;
					case "tue":
						return DayOfWeek.Tuesday;
					case "wed":
						return DayOfWeek.Wednesday;
					case "thu":
						return DayOfWeek.Thursday;
					case "fri":
						return DayOfWeek.Friday;
					case "sat":
						return DayOfWeek.Saturday;
					case "sun":
						return DayOfWeek.Sunday;
				}

				return DayOfWeek.Sunday;
			}
		}

		public WorkingDay()
		{
			Intervals = new List<WorkingDayInterval>();
			PeakIntervals = new List<PeakInterval>();
		}

		/// <summary>
		/// Min and Max throw on an empty sequence, so From and To need at least one interval.
		/// </summary>
		public TimeSpan From
		{
			get
			{
				return Intervals.Min(arg => arg.From);
			}
		}

		public TimeSpan To
		{
			get
			{
				return Intervals.Max(arg => arg.To);
			}
		}

		/// <summary>
		/// Compares the weekday, not the date; both interval ends are inclusive.
		/// </summary>
		public bool IsDateTimeAvailable(DateTime dt)
		{
			var currentDay = dt.DayOfWeek;
			var currentTime = dt.TimeOfDay;
			if (currentDay != Day)
			{
				return false;
			}

			return Intervals.Any(interval => currentTime >= interval.From && currentTime <= interval.To);
		}

		public WorkingDayInterval GetDateTimeAvailableInterval(DateTime dt)
		{
			var currentDay = dt.DayOfWeek;
			var currentTime = dt.TimeOfDay;
			if (currentDay != Day)
			{
				return null;
			}
			return Intervals.FirstOrDefault(interval => currentTime >= interval.From && currentTime <= interval.To);
		}
	}

	/// <summary>
	/// Peak window: from From for Duration minutes, ExecutionTime replaces the zone's default
	/// preparation minutes.
	/// </summary>
	[Serializable]
	[DataContract]
	public class PeakInterval
	{
		[DataMember]
		public string FromStr { get; set; }

		[DataMember]
		public int Duration { get; set; }

		[DataMember]
		public int ExecutionTime { get; set; }

		/// <summary>
		/// Parsed on each read; a FromStr not in "HH:mm" form throws FormatException. Example:
		/// "12:00" with Duration 90 gives To 13:30.
		/// </summary>
		public TimeSpan From
		{
			get
			{
				return DateTime.ParseExact(FromStr, "HH:mm", CultureInfo.InvariantCulture).TimeOfDay;
			}
		}

		public TimeSpan To
		{
			get
			{
				return From.Add(TimeSpan.FromMinutes(Duration));
			}
		}
	}

	[Serializable]
	[DataContract]
	public class WorkingDayInterval
	{
		[DataMember]
		public string FromStr { get; set; }

		[DataMember]
		public int Duration { get; set; }

		public TimeSpan From
		{
			get
			{
				return DateTime.ParseExact(FromStr, "HH:mm", CultureInfo.InvariantCulture).TimeOfDay;
			}
		}

		public TimeSpan To
		{
			get
			{
				return From.Add(TimeSpan.FromMinutes(Duration));
			}
		}
	}

	[Serializable]
	[DataContract]
	public class DOOutlet : BaseDOZone
	{
		public DOOutlet()
		{

		}

		/// <summary>
		/// Lists are copied by reference, so SetupPeakIntervals below also rewrites the peak lists
		/// of the source zone's WorkingDays. Id is not copied and stays 0 until it is set.
		/// </summary>
		public DOOutlet(BaseDOZone baseZone)
		{
			DefaultExecutionTime = baseZone.DefaultExecutionTime;
			DefaultTip = baseZone.DefaultTip;
			EnableOrderWhileNotWorking = baseZone.EnableOrderWhileNotWorking;
			MinimalOrderSum = baseZone.MinimalOrderSum;
			PaymentTypes = baseZone.PaymentTypes;
			PeakHours = baseZone.PeakHours;			
			Tax = baseZone.Tax;
			TimePickerInterval = baseZone.TimePickerInterval;
			Tips = baseZone.Tips;
			WorkingDays = baseZone.WorkingDays;
			SetupPeakIntervals(PeakHours);
		}

		/// <summary>
		/// Found by Id on every read; with no matching outlet, the properties below throw
		/// NullReferenceException.
		/// </summary>
		private global::BackendLibrary.Backend.ModelFolder.Cards.Outlet _outlet
		{
			get
			{
				return Engine.Instance.Model.PartnerInfo.Outlets.FirstOrDefault(outlet => outlet.Id == Id);
			}
		}

		public string Name { get { return _outlet.Name; } }
		public string Address { get { return _outlet.Address; } }
		public double Longitude { get { return _outlet.Longitude; } }
		public double Latitude { get { return _outlet.Latitude; } }
		public string OpeningHours { get { return _outlet.OpeningHours; } }
		public List<string> MetroStations { get { return _outlet.MetroStations; } }
		public List<global::BackendLibrary.Backend.ModelFolder.Cards.Phone> Phones { get { return _outlet.Phones; } }
	}
	
}
