/*
 * Holds one digital-ordering cart and carries it through checkout. The cart keeps its positions,
 * the chosen process, the outlet or delivery district, the tip percentage and the completion time,
 * and it serializes as a data contract. The current zone is looked up from the engine's process
 * lists on every access, and it supplies the working days, tax, tips, fees and time-picker
 * settings. Totals are built as subtotal plus tip, delivery fee and tax. Pay runs these steps in
 * order: point and minimum-sum checks, date and time selection and validation, optional form
 * submission, then checkout either directly or through the in-app payment model, and finally the
 * success handling.
 */
#region references

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using BackendLibrary;
using BackendLibrary.Backend.Blackbox;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Forms;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.PaymentProcessing.GetBoundBankCards;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.FormProxy;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;
using TorriDor.Modules.DigitalOrdering.Tasks;
using System.Runtime.Serialization;
#endregion

namespace TorriDor.Modules.DigitalOrdering
{
    [Serializable]
    [DataContract]
    public class DOOrder
    {
        private const int UserInputDelayTime = 3; // min - time to arrange food according to app time selection.

        #region DataMembers
        /// <summary>
        /// Matched against the server's paid-order list after payment to find the order that was
        /// just created.
        /// </summary>
        [DataMember] public int OrderId { get; set; }
        [DataMember] public long Version { get; set; }
        /// <summary>
        /// Cart lines in insertion order. GetCartItemsList re-sorts this same list in place by add
        /// timestamp.
        /// </summary>
        [DataMember] public List<DOCartPosition> Entities { get; set; }
        /// <summary>
        /// Key used by Process to find the owning process among the engine's processes.
        /// </summary>
        [DataMember] public int ProcessId { get; set; }
        /// <summary>
        /// Tip percentage used by PaymentButtonName and Pay. GetCheckoutStructure forces it to zero
        /// when the zone offers no tips.
        /// </summary>
        [DataMember] public int SelectedTipPercent { get; set; }
        /// <summary>
        /// Used by CurrentZone only for non-delivery processes.
        /// </summary>
        [DataMember] public int OutletId { get; set; }
        /// <summary>
        /// Used by CurrentZone and GetDeliveryFee only for delivery processes.
        /// </summary>
        [DataMember] public int SelectedRegionId { get; set; }
        [DataMember]
        public string Address { get; set; }
        [DataMember] public string StatusString { get; set; }
        /// <summary>
        /// Epoch milliseconds of the last add or remove. IsAvailable compares it with the current
        /// time.
        /// </summary>
        [DataMember] public long LastChangeTimestamp { get; set; }
        [DataMember] public CompleteOrderTypes CompleteOrderType { get; set; }
        /// <summary>
        /// Optional questionnaire. When it is set, SendFormIfNeeded must submit it successfully
        /// before checkout can run.
        /// </summary>
        [DataMember] public Form Form { get; set; }
        /// <summary>
        /// Server id of the submitted form, stored after a successful SendFormIfNeeded.
        /// </summary>
        [DataMember] public long FilledFormToken { get; set; }
        [DataMember] public string DeliveryServicePhoneToCall { get; set; }
        [DataMember] public string DeliveryServicePhoneToShow { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Resolves the zone on each call. A delivery process searches Districts by
        /// SelectedRegionId, and any other process type searches Outlets by OutletId. It returns
        /// null when no id matches, so callers that dereference it need the zone to exist.
        /// </summary>
        public BaseDOZone CurrentZone
        {
            get
            {
                if (Process.Type == DOProcess.ProcessTypes.Delivery)
                {
                    return Process.Districts.FirstOrDefault(arg => arg.Id == SelectedRegionId);
                }
                return Process.Outlets.FirstOrDefault(arg => arg.Id == OutletId);
            }
        }

        /// <summary>
        /// Parameterless constructor for serialization; it sets no fields.
        /// </summary>
        private DOOrder() { }

        /// <summary>
        /// Pickup-style constructor. ProcessId and OutletId must be assigned before CurrentZone is
        /// read, because the zone lookup depends on both.
        /// </summary>
        public DOOrder(int processId, int outletId)
        {
            ProcessId = processId;
            OutletId = outletId;
            var outlet = CurrentZone as DOOutlet;

            // When the zone is not a DOOutlet, the null-conditional members give empty strings, so
            // Address becomes just the newline.
            Address = outlet?.Name + "\n" + outlet?.Address;
            LastChangeTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
            Entities = new List<DOCartPosition>();

            CompleteOrderType = CompleteOrderTypes.Asap;
            // Requires the zone to resolve here, because reading DefaultTip on a null zone throws.
            SelectedTipPercent = CurrentZone.DefaultTip;
        }

        /// <summary>
        /// Delivery constructor. The region id selects the district that CurrentZone returns for
        /// delivery processes.
        /// </summary>
        public DOOrder(int processId, string address, int regionId)
        {
            ProcessId = processId;
            Address = address;
            SelectedRegionId = regionId;
            LastChangeTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
            Entities = new List<DOCartPosition>();

            CompleteOrderType = CompleteOrderTypes.Asap;
            SelectedTipPercent = CurrentZone.DefaultTip;
        }

        #endregion

        /// <summary>
        /// Re-queries the backend's process list on every access instead of caching. The result is
        /// null when ProcessId is unknown.
        /// </summary>
        public DOProcess Process
        {
            get
            {
                return LpBackend.Instance.DOEngine.Processes.FirstOrDefault(process => process.Id == ProcessId);
            }
        }

        /// <summary>
        /// Sorts Entities in place and returns the same list instance rather than a copy, so
        /// callers mutate the cart directly.
        /// </summary>
        public List<DOCartPosition> GetCartItemsList()
        {
            Entities.Sort(PriorityComparatorCartItems);
            return Entities;
        }

        /// <summary>
        /// Sums item quantities, not line count. Reading it also sorts Entities as a side effect.
        /// </summary>
        public int CartCount
        {
            get { return GetCartItemsList().Sum(entity => entity.Count); }
        }

        /// <summary>
        /// Orders positions by AddTimestamp ascending. List.Sort is not stable, so positions with
        /// equal timestamps keep no guaranteed relative order.
        /// </summary>
        private static int PriorityComparatorCartItems(DOCartPosition first, DOCartPosition second)
        {
            if (first.AddTimestamp != second.AddTimestamp)
            {
                return (first.AddTimestamp < second.AddTimestamp) ? -1 : 1;
            }
            return 0;
        }

        /// <summary>
        /// Builds the cart total label from money and gift points. Menu only gives the formatted
        /// price. Gifts only gives the raw points number and sets needToShowPointsSym. Both give
        /// "price  +  points". An empty cart falls into the last branch and formats the zero money
        /// sum.
        /// </summary>
        public string GetFormattedSummary(out bool needToShowPointsSym)
        {
            var moneySummary = GetMoneySummary();
            var pointsSummary = GetPointsSummary();

            string sum = "";
            needToShowPointsSym = false;

            if (Entities.Where(arg => arg.Position is DOMenuPosition).Count() > 0)
            {
                sum += DOEngine.FormatPriceString(moneySummary);

                if (Entities.Where(arg => arg.Position is DOGiftPosition).Count() > 0)
                {
                    sum += "  +  ";
                }
            }

            if (Entities.Where(arg => arg.Position is DOGiftPosition).Count() > 0)
            {
                sum += pointsSummary;
                needToShowPointsSym = true;
            }

            // Reached only when the cart holds neither menu nor gift positions, which replaces the
            // empty string with the formatted zero price.
            if (Entities.Where(arg => arg.Position is DOGiftPosition).Count() <= 0)
            {
                if (Entities.Where(arg => arg.Position is DOMenuPosition).Count() <= 0)
                {
                    sum = DOEngine.FormatPriceString(moneySummary);
                }
            }
           
            return sum;
        }

        /// <summary>
        /// Delegates to the zone. The keys are the picker labels and the values are their dates.
        /// </summary>
        public Dictionary<string, DateTime> GetDateControlValues(out string defaultDate)
        {
            return CurrentZone.GetDateControlValues(out defaultDate);
        }

        public TimeSpan GetDeliveryTimeMin(string datePickerValue)
        {
            return CurrentZone.GetDeliveryTimeMin(datePickerValue);
        }

        /// <summary>
        /// Returns the closing time of the working day whose weekday matches the picked date label.
        /// </summary>
        public TimeSpan GetDeliveryTimeMax(string datePickerValue)
        {
            string defaultDate;
            var deliveryWeekTimes = GetDateControlValues(out defaultDate);
            var selectedDateStr = deliveryWeekTimes.Keys.ToList().FirstOrDefault(arg => arg == datePickerValue);
            var selectedDate = deliveryWeekTimes[selectedDateStr];
            return CurrentZone.WorkingDays.FirstOrDefault(arg => arg.Day == selectedDate.DayOfWeek).To;
        }

        /// <summary>
        /// Produces time-slot labels "from - to" for the picked date from the zone's working hours.
        /// On today's date it skips slots that have already begun. The defaultTime out parameter is
        /// first filled by GetDateControlValues with a date default and is then overwritten with
        /// the first slot.
        /// </summary>
        public List<string> GetTimeControlValues(string datePickerValue, out string defaultTime)
        {
            List<string> result = new List<string>();
            var now = LpDateTime.PartnerNow;
            var deliveryWeekTimes = GetDateControlValues(out defaultTime);
            var selectedDateStr = deliveryWeekTimes.Keys.ToList().FirstOrDefault(arg => arg == datePickerValue);
            var selectedDate = deliveryWeekTimes[selectedDateStr];
            var deliveryTimes = CurrentZone.WorkingDays.FirstOrDefault(arg => arg.Day == selectedDate.DayOfWeek);
            List<TimeSpan> intervals = new List<TimeSpan>();

            // A slot start must be earlier than closing minus one interval. With From 10:00, To
            // 12:00 and a 30 minute interval, the starts are 10:00, 10:30 and 11:00, because 11:30
            // is not less than 11:30.
            for (var time = deliveryTimes.From; time < deliveryTimes.To.Subtract(TimeSpan.FromMinutes(CurrentZone.TimePickerInterval)); time = time.Add(TimeSpan.FromMinutes(CurrentZone.TimePickerInterval)))
            {
                intervals.Add(time);
            }
            int index = 0;

            // Only the day of month is compared, not the full date.
            if (LpDateTime.PartnerNow.Day == selectedDate.Day)
            {
                var currentTime = LpDateTime.PartnerNow.TimeOfDay;

                foreach (var quarter in intervals)
                {
                    // Picks the first slot that starts within one interval after now. At 10:10
                    // with 30 minute slots, 10:30 qualifies because the gap is 20 minutes, so
                    // index is 1. When no slot qualifies, index stays 0 and every slot is listed.
                    if (quarter - currentTime < TimeSpan.FromMinutes(CurrentZone.TimePickerInterval)
                        && quarter > currentTime)
                    {
                        index = intervals.IndexOf(quarter);
                    }
                }
            }

            for (int i = index; i < intervals.Count; i++)
            {
                var timeFrom = intervals[i];
                var timeTo = intervals[i].Add(TimeSpan.FromMinutes(CurrentZone.TimePickerInterval));
                // Adding the TimeSpan to an empty DateTime lets the culture's short time pattern
                // format it. SetTime parses these exact strings back by splitting on " - ".
                result.Add(new DateTime().Add(timeFrom).ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern) + " - " + new DateTime().Add(timeTo).ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern));
            }
            // Assumes at least one slot was produced, since result[0] on an empty list throws.
            defaultTime = result[0];
            return result;
        }

        /// <summary>
        /// Clears the lines without touching LastChangeTimestamp or the cache.
        /// </summary>
        internal void SetEmpty()
        {
            Entities.Clear();
        }

        /// <summary>
        /// Refreshes LastChangeTimestamp, which extends the IsAvailable window.
        /// </summary>
        public void AddCartEntity(DOCartPosition item)
        {
            Entities.Add(item);
            LastChangeTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
        }

        /// <summary>
        /// Unlike AddCartEntity, this also persists the menu cache right away.
        /// </summary>
        public void RemoveCartEntity(DOCartPosition item)
        {
            Entities.Remove(item);
            LastChangeTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
            DOCache.SaveMenu();
        }

        /// <summary>
        /// Money total is the sum of GetTotalPrice over menu positions only. Gift positions are
        /// priced in points by GetPointsSummary.
        /// </summary>
        public decimal GetMoneySummary()
        {
            return Entities.OfType<DOCartPosition>().Where(arg => arg.Position is DOMenuPosition).Sum(entity => entity.GetTotalPrice());
        }

        public decimal GetPointsSummary()
        {
            return Entities.OfType<DOCartPosition>().Where(arg => arg.Position is DOGiftPosition).Sum(entity => entity.GetTotalPrice());
        }

        /// <summary>
        /// Rows of the checkout breakdown. GetCheckoutStructure decides which rows appear and in
        /// what order.
        /// </summary>
        public enum CheckoutFieldType
        {
            DeliveryFee,
            Tax,
            Tip,
            Subtotal,
            Total
        }

        /// <summary>
        /// Asap uses the computed AsapTime. Custom uses the picked OrderDate and OrderTimeFrom or
        /// OrderTimeTo.
        /// </summary>
        public enum CompleteOrderTypes
        {
            Asap,
            Custom
        }

        /// <summary>
        /// Builds the checkout rows in display order: delivery fee, tax, tip, then total, each only
        /// when it applies. Subtotal is prepended only when at least one row besides Total exists.
        /// A pickup with no tax and no tips yields only Total. A delivery with tips yields
        /// Subtotal, DeliveryFee, Tip, Total.
        /// </summary>
        public List<CheckoutFieldType> GetCheckoutStructure()
        {
            var result = new List<CheckoutFieldType>();

            if (Process.Type == DOProcess.ProcessTypes.Delivery)
            {
                result.Add(CheckoutFieldType.DeliveryFee);
            }

            if (GetTax() > 0)
            {
                result.Add(CheckoutFieldType.Tax);
            }

            if (CurrentZone.Tips != null && CurrentZone.Tips.Count > 0)
            {
                result.Add(CheckoutFieldType.Tip);
            }
            else
            {
                // Side effect: a zone without tips has both its default and this order's tip reset
                // to zero, so later totals and the pay button carry no tip. Call this before
                // reading totals.
                CurrentZone.DefaultTip = 0;
                SelectedTipPercent = 0;
            }

            result.Add(CheckoutFieldType.Total);

            if (result.Count > 1)
            {
                result.Insert(0, CheckoutFieldType.Subtotal);
            }

            return result;
        }


        /// <summary>
        /// Cached ASAP moment. The default DateTime value marks it as not computed yet. Once set it
        /// is reused until ResetAsapTime clears it.
        /// </summary>
        public DateTime _asapTime;

        public void ResetAsapTime()
        {
            _asapTime = new DateTime();
        }
        /// <summary>
        /// Computes the earliest completion time and caches it in _asapTime. The preparation time
        /// is the zone default, replaced by a peak-interval value for today when one exists. Three
        /// cases follow. If opening is later than now plus preparation plus input delay, the result
        /// is opening plus preparation. If closing is earlier than that, it is tomorrow's opening
        /// plus twice the preparation. Otherwise it is now plus both times. Example: now 10:00, 20
        /// minutes preparation, opening 11:00 gives 11:20.
        /// </summary>
        public DateTime AsapTime
        {
            get
            {
                if (_asapTime != new DateTime())
                {
                    return _asapTime;
                }

                var now = LpDateTime.PartnerNow;

                // Select default execution time. Then iterate over current day's workintime and find the corresponding
                // execution time
                int execTime = CurrentZone.DefaultExecutionTime;

                // Only today's weekday is examined. If no working day matches today, the loop ends
                // without a case and the plain now-plus-delay result is used.
                foreach (var workingDay in CurrentZone.WorkingDays)
                {
                    if (workingDay.Day == now.DayOfWeek)
                    {
                        var early = GetEarlyOrCurrentExecutionTime(workingDay.PeakIntervals, now);
                        execTime = early ?? execTime;
                        if (workingDay.From > now.TimeOfDay + TimeSpan.FromMinutes(execTime + UserInputDelayTime))
                        {
                            _asapTime = DateTime.Today.AddHours(workingDay.From.Hours).AddMinutes(workingDay.From.Minutes + execTime);
                            return _asapTime;
                        }
                        if (workingDay.To < TimeSpan.FromMinutes(execTime + UserInputDelayTime) + now.TimeOfDay)
                        {
                            // Worked case: closing 22:00 and now 21:50 with 20 minutes preparation
                            // means 22:00 is before 22:13, so the result is tomorrow at opening
                            // plus 40 minutes. The date comes from DateTime.Today, not PartnerNow.
                            _asapTime = DateTime.Today.AddDays(1).AddHours(workingDay.From.Hours).AddMinutes(workingDay.From.Minutes + 2 * execTime);
                            return _asapTime;
                        }
                        break;
                    }
                }

                var time = now.AddMinutes(execTime + UserInputDelayTime);
                _asapTime = time;
                return time;
            }
        }

        /// <summary>
        /// Returns the execution time of the peak interval that contains now. If none contains it,
        /// returns the value of the interval with the smallest From among all intervals. With no
        /// intervals it returns null, and the caller keeps the zone default.
        /// </summary>
        private int? GetEarlyOrCurrentExecutionTime(IList<PeakInterval> peakIntervals, DateTime now)
        {
            int? execTime = null;
            var closest = new TimeSpan(TimeSpan.MaxValue.Ticks);
            PeakInterval closestPeakInterval = null;
            foreach (var peakInterval in peakIntervals)
            {
                if (now.TimeOfDay >= peakInterval.From && now.TimeOfDay <= peakInterval.To)
                {
                    execTime = peakInterval.ExecutionTime;
                    break;
                }
                // Keeps the minimum From seen so far, starting from TimeSpan.MaxValue so the first
                // interval always wins.
                if (closest > peakInterval.From)
                {
                    closest = peakInterval.From;
                    closestPeakInterval = peakInterval;
                }
            }
            return execTime ?? closestPeakInterval?.ExecutionTime;
        }

        /// <summary>
        /// Pickup orders pay no fee. For delivery, a subtotal below the district threshold pays
        /// percent plus fixed fee. Example: subtotal 20, threshold 30, 10 percent and fixed 2 gives
        /// 20*10/100+2 = 4. A subtotal of 30 or more gives 0.
        /// </summary>
        public decimal GetDeliveryFee()
        {
            if (Process.Type != DOProcess.ProcessTypes.Delivery)
                return 0;

            var subtotal = GetSubtotal();
            var district = Process.Districts.FirstOrDefault(arg => arg.Id == SelectedRegionId);

            // Requires the selected district to exist, because a null district throws here.
            if (subtotal < district.MinimalOrderSumForZeroFee)
                return subtotal * district.FeePercent / 100 + district.FeeFix;
            else
                return 0;
        }

        public string GetDeliveryFeeSum()
        {
            return DOEngine.FormatPriceString(GetDeliveryFee());
        }

        /// <summary>
        /// Tax is charged per menu position. A position's own nonzero rate wins; otherwise the zone
        /// rate applies. Example: price 10 with position rate 0 and zone rate 8 adds 0.8. Gift
        /// positions are not taxed.
        /// </summary>
        public decimal GetTax()
        {
            var entity = Entities.OfType<DOCartPosition>().Where(arg => arg.Position is DOMenuPosition);
            decimal taxesFromAllPositions = 0;

            foreach (DOCartPosition position in entity)
            {
                decimal totalPriceForPosition = position.GetTotalPrice();
                if (position.Position.Tax != 0)
                {
                    taxesFromAllPositions += (totalPriceForPosition * position.Position.Tax / 100);
                }
                else
                {
                    taxesFromAllPositions += (totalPriceForPosition * CurrentZone.Tax / 100);
                }
            }

            return taxesFromAllPositions;
        }

        public string GetTaxSum()
        {
            return DOEngine.FormatPriceString(GetTax());
        }

        public decimal GetSubtotal()
        {
            return GetMoneySummary();
        }

        public string GetSubtotalSum()
        {
            return DOEngine.FormatPriceString(GetSubtotal());
        }

        /// <summary>
        /// The tip is a percentage of the money subtotal only, excluding fee and tax. Example:
        /// subtotal 40 at 15 percent gives 6.
        /// </summary>
        public decimal GetTip(int percent)
        {
            return GetSubtotal() * percent / 100;
        }

        public string GetTipSum(int percent)
        {
            return DOEngine.FormatPriceString(GetTip(percent));
        }

        /// <summary>
        /// Sum of subtotal, tip, delivery fee and tax. Each part is recomputed from the cart on
        /// every call.
        /// </summary>
        public decimal GetTotal(int percent)
        {
            return GetSubtotal() + GetTip(percent) + GetDeliveryFee() + GetTax();
        }

        public string GetTotalSum(int percent)
        {
            return DOEngine.FormatPriceString(GetTotal(percent));
        }

        /// <summary>
        /// Fetches the bound cards on a thread-pool task. The callback therefore runs off the
        /// caller's thread. Before the fetch, the engine's payment model is replaced with a
        /// zero-amount one.
        /// </summary>
        public void GetBankCardsList(Action<List<BankCard>> action)
        {
            Task.Run(async () =>
            {
                Engine.Instance.PaymentProcessingModel = new DOPaymentModel(0);
                var result = await new GetBoundBankCardsTask().Execute();
                action(result);
            });
        }

        /// <summary>
        /// These three are not data members, so they are not serialized. SetDate and SetTime fill
        /// them during Pay.
        /// </summary>
        public DateTime OrderDate { get; set; }
        public DateTime OrderTimeFrom { get; set; }
        public DateTime OrderTimeTo { get; set; }
        /// <summary>
        /// Set only by Pay after date and time validation succeed.
        /// </summary>
        public string Address2 { get; private set; }

        /// <summary>
        /// Shows the ASAP text only when the ASAP moment falls on today's weekday. Otherwise the
        /// label is "MMM d, " followed by a from-to range for delivery or a single time for other
        /// processes.
        /// </summary>
        public string GetFormattedTimeValue()
        {
            if (CompleteOrderType == CompleteOrderTypes.Asap && AsapTime.DayOfWeek == LpDateTime.PartnerNow.DayOfWeek)             
            {               
                return I18N.ORDERING_TIME_ASAP(AsapTime);
            }

            string str = OrderDate.ToString("MMM d") + ", ";

            if (Process.Type == DOProcess.ProcessTypes.Delivery)
            {
                str += OrderTimeFrom.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern) + " - " + OrderTimeTo.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
            }
            else
            {
                str += OrderTimeFrom.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
            }

            return str;
        }

        /// <summary>
        /// Maps the picked label to its date. A null label selects the first value the dictionary
        /// enumerates. An unknown non-null label throws KeyNotFoundException from the indexer.
        /// </summary>
        public async Task SetDate(string date)
        {
            await Task.Run(() =>
           {
               string defaultDate;
               var deliveryWeekTimes = CurrentZone.GetDateControlValues(out defaultDate);
               if (date != null)
               {
                   OrderDate = deliveryWeekTimes[date];
               }
               else
               {
                   OrderDate = deliveryWeekTimes.Values.ElementAt(0);
               }
           });
        }

        /// <summary>
        /// Sets OrderTimeFrom and OrderTimeTo from the picked label, then validates pickup times
        /// against the working day. It returns false when parsing fails or the time is outside
        /// allowed hours, after showing a popup for the latter. OrderDate must already be set by
        /// SetDate, because the working day is looked up by its weekday.
        /// </summary>
        public async Task<bool> SetTime(string time)
        {
            var result = await Task.Run(() =>
           {
               if (Process.Type == DOProcess.ProcessTypes.Delivery)
               {
                   if (time == null) // only for select first time interval in new order
                   {
                       var deliveryTimes = CurrentZone.WorkingDays.FirstOrDefault(arg => arg.Day == OrderDate.DayOfWeek);
                       List<TimeSpan> intervals = new List<TimeSpan>();

                       // Slots here run while the start is before closing. With a null label the
                       // first slot at or after the computed index is taken, and the loop returns
                       // on its first pass.
                       for (var t = deliveryTimes.From; t < deliveryTimes.To; t = t.Add(TimeSpan.FromMinutes(CurrentZone.TimePickerInterval)))
                       {
                           intervals.Add(t);
                       }

                       int index = 0;
                       if (LpDateTime.PartnerNow.Day == OrderDate.Day)
                       {
                           var currentTime = LpDateTime.PartnerNow.TimeOfDay;

                           foreach (var quarter in intervals)
                           {
                               if (quarter - currentTime < TimeSpan.FromMinutes(CurrentZone.TimePickerInterval)
                                   && quarter > currentTime)
                               {
                                   index = intervals.IndexOf(quarter);
                               }
                           }
                       }

                       for (int i = index; i < intervals.Count; i++)
                       {
                           var timeFrom = intervals[i];
                           var timeTo = intervals[i].Add(TimeSpan.FromMinutes(CurrentZone.TimePickerInterval));
                           OrderTimeFrom = new DateTime().Add(timeFrom);
                           OrderTimeTo = new DateTime().Add(timeTo);
                           return true;
                       }
                   }
                   else
                   {
                       // Expects the "from - to" label produced by GetTimeControlValues, parsed
                       // with the same short time pattern on both sides.
                       string[] keys = time.Split(new[] { " - " }, StringSplitOptions.RemoveEmptyEntries);
                       OrderTimeFrom = DateTime.ParseExact(keys[0], CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern, CultureInfo.CurrentCulture);
                       OrderTimeTo = DateTime.ParseExact(keys[1], CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern, CultureInfo.CurrentCulture);
                   }
               }
               else
               {
                   // A pickup uses a single time. A null label defaults to the cached AsapTime.
                   if (time == null) // only for init
                   {
                       OrderTimeFrom = AsapTime;
                   }
                   else
                   {
                       try
                       {
                           DateTime parsed;
                           // Formats are tried in order: the culture's short pattern, then 24-hour
                           // "HH:mm", then "h:mm", then "h:mm tt". The first match wins. Parsed
                           // values carry today's date, and only their time of day is used below.
                           if (DateTime.TryParseExact(time, CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern, CultureInfo.CurrentCulture, DateTimeStyles.None, out parsed))
                           {
                               OrderTimeFrom = parsed;
                           }
                           else if (DateTime.TryParseExact(time, "HH:mm", CultureInfo.CurrentCulture, DateTimeStyles.None, out parsed))
                           {
                               OrderTimeFrom = parsed;
                           }
                           else if (DateTime.TryParseExact(time, "h:mm", CultureInfo.CurrentCulture, DateTimeStyles.None, out parsed))
                           {
                               OrderTimeFrom = parsed;
                           }
                           else if (DateTime.TryParseExact(time, "h:mm tt", CultureInfo.CurrentCulture, DateTimeStyles.None, out parsed))
                           {
                               OrderTimeFrom = parsed;
                           }
                           else
                           {
                               LpLogger.LOG_W("Cannot parse time: " + time);
                               return false;
                           }
                       }
                       catch
                       {

                       }
                   }
                   CultureInfo provider = CultureInfo.CurrentCulture;
                   WorkingDay workingDay = CurrentZone.WorkingDays.FirstOrDefault(arg => arg.Day == OrderDate.DayOfWeek);
                   // When the zone has no working day for that weekday, no range check runs and
                   // the method returns true.
                   if (workingDay != null)
                   {
                       TimeSpan from = workingDay.From;
                       TimeSpan to = workingDay.To;
                       // For an unset date or today, the earliest allowed time is
                       // the ASAP time of day, not the opening time.
                       if (OrderDate == new DateTime() || workingDay.Day == LpDateTime.PartnerNow.DayOfWeek)
                       {
                           from = AsapTime.TimeOfDay;
                       }
                       // For today, a time equal to the ASAP hour and minute is accepted even if
                       // later rounding would place it outside the range. Otherwise it must lie
                       // between the ASAP time and closing.
                       if (OrderDate != new DateTime() && workingDay.Day == LpDateTime.PartnerNow.DayOfWeek)
                       {
                           if (OrderTimeFrom.Hour == from.Hours && OrderTimeFrom.Minute == from.Minutes) return true;
                           if (OrderTimeFrom.TimeOfDay > to || OrderTimeFrom.TimeOfDay < from)
                           {
                               LpBackend.Instance.Frontend.ShowPopup(I18N.DO_CANNOT_SELECT_DATE_TIME(from, to));
                               return false;
                           }
                           return true;
                       }
                       // For other days the allowed range is opening to closing, both inclusive.
                       if (OrderTimeFrom.TimeOfDay > to || OrderTimeFrom.TimeOfDay < from)
                       {
                           LpBackend.Instance.Frontend.ShowPopup(I18N.DO_CANNOT_SELECT_DATE_TIME(from, to));
                           return false;
                       }
                   }

               }
               return true;
           });
            return result;
        }

        #region Payment
        public DOEngine.PaymentTypes PaymentType { get; set; }

        /// <summary>
        /// Server code for the selected payment type. Any unlisted value falls back to the courier
        /// card code.
        /// </summary>
        public string PaymentTypeStr
        {
            get
            {
                switch (PaymentType)
                {
                    case DOEngine.PaymentTypes.BankCardApp:
                        return "BANK_CARD_APP";
                    case DOEngine.PaymentTypes.BankCardCourier:
                        return "BANK_CARD_COURIER";
                    case DOEngine.PaymentTypes.CacheCourier:
                        return "CACHE_COURIER";
                    case DOEngine.PaymentTypes.ApplePay:
                        return "APPLE_PAY";
                    case DOEngine.PaymentTypes.AndroidPay:
                        return "ANDROID_PAY";
                    default:
                        return "BANK_CARD_COURIER";
                }
            }
        }

        /// <summary>
        /// Label text uses the current SelectedTipPercent, so it changes after GetCheckoutStructure
        /// zeroes the tip.
        /// </summary>
        public string PaymentButtonName()
        {
            return I18N.PAY + " " + GetTotalSum(SelectedTipPercent);
        }

        /// <summary>
        /// Runs validation, scheduling, form submission and payment in order, stopping at the first
        /// failing step with a popup or message. Because it is async void, callers cannot await it
        /// or observe its exceptions. A total of zero or less goes straight to checkout. In-app
        /// card, Apple Pay and Android Pay go through the payment model. All other types check out
        /// directly, with payment to the courier.
        /// </summary>
        public async void Pay(string date, string time, DOEngine.PaymentTypes type, List<IFormProxy> proxies, BankCard card, string address2 = null)
        {
            LpLogger.LOG_I("DOOrder.Pay() fired!");

            // Logs whether a gift that was targeted earlier is still in the final cart. The marker
            // is cleared afterwards either way.
            if (LpBackend.PresentIdThatWeWantToGetInDigitalOrder > 0)
            {
                var target = GetCartItemsList().FirstOrDefault(arg => arg.Id == LpBackend.PresentIdThatWeWantToGetInDigitalOrder && arg.Count > 0 );

                if (target != null)
                {
                    LpBackend.Instance.Analytics.CUSTOM_EVENT(
                        "[DO] WE_HAVE_GIFT_IN_FINAL_ORDER",
                        new AnalyticsOption(
                            AnalyticsOption.CardId,
                            LpBackend.PresentIdThatWeWantToGetInDigitalOrder));
                }
                else
                {
                    LpBackend.Instance.Analytics.CUSTOM_EVENT(
                        "[DO] WE_DO_NOT_HAVE_GIFT_IN_FINAL_ORDER",
                        new AnalyticsOption(
                            AnalyticsOption.CardId,
                            LpBackend.PresentIdThatWeWantToGetInDigitalOrder));
                }
            }

            LpBackend.PresentIdThatWeWantToGetInDigitalOrder = 0;

            // A negative balance skips this check. Otherwise the balance must cover the gift
            // points summed from the cart, truncated to an int.
            if (Engine.Instance.Model.GetPointsAmount() < (int)GetPointsSummary() &&
                Engine.Instance.Model.GetPointsAmount() >= 0)
            {
                LpBackend.Instance.Frontend.ShowPopup(I18N.ORDERING_NOT_ENOUGH_POINTS);
                return;
            }
            var totalSum = GetTotal(SelectedTipPercent);
            // Проверка на минимально доступную для платежей сумму в общем для всех ресторанов
            if (totalSum < Engine.Instance.Model.PPServerGateMinAmount && totalSum > 0)
            {
                LpBackend.Instance.Frontend.ShowPopup(I18N.DELIVERY_UNVAILABLE_MINIMAL_ORDER(DOEngine.FormatPriceString(Engine.Instance.Model.PPServerGateMinAmount)));
                return;
            }

            //Проверка суммы для определённого ресторана или курьерной зоны
            decimal minSum = CurrentZone.MinimalOrderSum;
            // Compared against the money subtotal alone, without tip, fee or tax.
            if (GetMoneySummary() < minSum)
            {
                LpBackend.Instance.Frontend.ShowPopup(I18N.DELIVERY_UNVAILABLE_MINIMAL_ORDER(DOEngine.FormatPriceString(minSum)));
                return;
            }
            LpLogger.LOG_I("Order checks completed");
            PaymentType = type;

            // Date must be set before time, because SetTime reads OrderDate's weekday.
            await SetDate(date);
            var setTimeResult = await SetTime(time);
            if (!setTimeResult)
            {
                return;
            }
            LpLogger.LOG_I("Date and time set");
            Address2 = address2;

            // Persists the cart before any network work, so a failed submission still leaves the
            // chosen date, time and address saved.
            DOCache.SaveMenu();
            LpBackend.Instance.Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
            var result = await SendFormIfNeeded(proxies);
            if (!result)
                return;

            // Post-success handler shared by all three payment paths. It finds the server order by
            // OrderId, refreshes orders, deducts the spent points, syncs, and shows either the
            // status screen or an integration error when the order or its POS id is missing.
            Action action = async () =>
            {
                DOPaidOrder order = Engine.Instance.DOEngine.Orders.FirstOrDefault(arg => arg.OrderId == OrderId);
                if (order == null)
                {
                    LpLogger.LOG_I("DO_FAIL we've successfully created order and paid it, but order was not created on server side (no order)! OrderId = " + OrderId);
                    LpBackend.Instance.Frontend.ShowMainScreen();
                    ApplicationMessage.CreateOkMessage(MessageLogicType.DOFail, I18N.DO_CANNOT_CREATE_ORDER_INTEGRATION_ERROR);
                    return;
                }

                Engine.Instance.DOEngine.DeleteAllCreatedOrders();
                // Refreshes this order from the server before checking it again below for a POS
                // id.
                await new UpdateOrdersTask().Execute(2, 5, order.OrderId);
                // Subtracts the gift points locally, truncated to int, without waiting for the
                // sync that is scheduled next.
                Engine.Instance.Model.SetPointsAmount((int)(Engine.Instance.Model.GetPointsAmount() - GetPointsSummary()));
                Engine.ScheduleSyncImmediately();
                LpBackend.Instance.Frontend.HidePaymentLoadingIndicator();
                LpBackend.Instance.Frontend.HideLoadingIndicator();

                DOCache.SaveMenu();
                LpBackend.Instance.Frontend.UpdateMainScreen(true);

                var refreshedOrder = Engine.Instance.DOEngine.Orders.FirstOrDefault(arg => arg.OrderId == order.OrderId);

                // A POS id marks the order as accepted by the point-of-sale side. Without it the
                // order counts as failed even though checkout and payment completed.
                if (refreshedOrder != null && !String.IsNullOrWhiteSpace(refreshedOrder.PosId))
                {
                    Engine.Instance.MessageCenter.IsMessageShowing = true;
                    LpLogger.LOG_I("DO_SUCCESS we've successfully created order and paid it!");
                    LpBackend.Instance.Frontend.ShowDOStatusScreen(refreshedOrder, refreshedOrder.SuccessMessage);
                }
                else
                {
                    LpLogger.LOG_I("DO_FAIL we've successfully created order and paid it, but order was not created on server side (no POS id)!OrderId = " + OrderId);
                    LpBackend.Instance.Frontend.ShowMainScreen();
                    ApplicationMessage.CreateOkMessage(MessageLogicType.DOFail, I18N.DO_CANNOT_CREATE_ORDER_INTEGRATION_ERROR);
                }
            };

            if (totalSum <= 0)
            {
                var response = await DoCheckout();
                if (response)
                {
                    action();
                }
            }
            else if (type == DOEngine.PaymentTypes.BankCardApp || type == DOEngine.PaymentTypes.ApplePay || type == DOEngine.PaymentTypes.AndroidPay)
            {
                // The model carries the total and the callbacks. The UI flow started below drives
                // it and calls SuccessAction or FailedAction later.
                Engine.Instance.PaymentProcessingModel = new DOPaymentModel(totalSum);
                Engine.Instance.PaymentProcessingModel.FailedAction = (obj) =>
                {
                    ApplicationMessage.CreateOkMessage(MessageLogicType.Default, obj);
                    LpBackend.Instance.Frontend.HideLoadingIndicator();
                };
                Engine.Instance.PaymentProcessingModel.SuccessAction = () =>
                {
                    action();
                };
                // Checkout has to finish before the payment intent is created, so it blocks here
                // synchronously. A failed checkout stops the payment.
                Engine.Instance.PaymentProcessingModel.ActionBeforePaymentIntent = () =>
                {
                    return DoCheckout().Result;
                }; 

                switch (type)
                {
                    case DOEngine.PaymentTypes.BankCardApp:
                        // A known card is charged directly. Without a card the loading indicator
                        // is hidden and the new-card entry flow opens.
                        if (card != null)
                        {
                            LpLogger.LOG_I("DO_PROCESSING will pay with known card via app. OrderId = " + OrderId);
                            LpBackend.Instance.OnSelectBankCardForPayment(card,
                                Engine.Instance.PaymentProcessingModel.Amount);
                        }
                        else
                        {
                            LpLogger.LOG_I("DO_PROCESSING will pay with new card via app. OrderId = " + OrderId);
                            LpBackend.Instance.Frontend.HideLoadingIndicator();
                            LpBackend.Instance.OnClickedUseOtherBankCardForPayment(Engine.Instance.PaymentProcessingModel.Amount);
                        }
                        break;
                    case DOEngine.PaymentTypes.ApplePay:
                    case DOEngine.PaymentTypes.AndroidPay:
                        LpLogger.LOG_I("DO_PROCESSING Apple/android pay process will be started. OrderId = " + OrderId);
                        LpBackend.Instance.Frontend.HideLoadingIndicator();
                        LpBackend.Instance.Frontend.PerformAppleOrAndroidPay();
                        break;
                }
            }
            else
            {

                var response = await DoCheckout();
                if (response)
                {
                    action();
                }
            }
        }


        /// <summary>
        /// Runs the checkout task. On failure it hides the loading indicator and shows the generic
        /// unavailable message. It returns the task's result either way.
        /// </summary>
        private async Task<bool> DoCheckout()
        {
            var checkoutSucceeded = await new CheckoutTask().Execute();
            if (!checkoutSucceeded)
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateOkMessage(MessageLogicType.Default, I18N.SORRY_FUNCTION_UNVAILABLE);
                return checkoutSucceeded;
            }
            else
            {
                LpLogger.LOG_I("DO_SUCCESS Checkout sent");
            }

            return checkoutSucceeded;
        }

        /// <summary>
        /// Returns true at once when no form is attached. Otherwise it validates every answer,
        /// copies the answers into their fields, stores the form in the model in place of any form
        /// with the same id, saves, and submits. A null response or an unsuccessful one hides
        /// loading, shows a message and returns false.
        /// </summary>
        private async Task<bool> SendFormIfNeeded(List<IFormProxy> proxies)
        {
            if (Form != null)
            {
                IFormProxy firstIncorrectAnswer = null;
                if (LpBackendUtils.CheckAllFormAnswersCorrect(proxies, out firstIncorrectAnswer))
                {
                    foreach (var proxy in proxies)
                    {
                        var answer = proxy.GetAnswer();
                        proxy.GetField().FormAnswer = answer;
                    }

                    Engine.Instance.Model.Forms.RemoveAll(form1 => (form1.Id == Form.Id));
                    Engine.Instance.Model.Forms.Add(Form);
                    Engine.ScheduleSaveModelImmediately();

                    var result = await new SumbitFormTask(Form).SumbitForm();
                    if (result == null)
                    {
                        LpBackend.Instance.Frontend.HideLoadingIndicator();
                        ApplicationMessage.CreateOkMessage(
                            MessageLogicType.Default, I18N.SORRY_FUNCTION_UNVAILABLE);
                        return false;
                    }
                    if (result != null && !result.Success)
                    {
                        LpBackend.Instance.Frontend.HideLoadingIndicator();
                        ApplicationMessage.CreateOkMessage(MessageLogicType.Default,
                            result.ResultText);
                        return false;
                    }

                    FilledFormToken = result.FilledFormId;
                }
                else
                {
                    // Moves focus to the first invalid answer before showing the message, so the
                    // user lands on the field to fix.
                    firstIncorrectAnswer?.SetFocusToAnswer();
                    ApplicationMessage.CreateOkMessage(MessageLogicType.EnterCorrectAnswersForQuestions, I18N.PERSONAL_INFO_SCREEN_ENTER_CORRECT_INFO);
                    LpBackend.Instance.Frontend.HideLoadingIndicator();
                    return false;
                }
            }
            LpLogger.LOG_I("Form sent");
            return true;
        }

        #endregion 
        /// <summary>
        /// The cart counts as current while under 7,200,000 milliseconds, which is two hours, have
        /// passed since the last add or remove.
        /// </summary>
        public bool IsAvailable()
        {
            return LpDateTime.DateTimeTotalMillis(LpDateTime.Now) - LastChangeTimestamp <= 7200000;
        }
    }
}
