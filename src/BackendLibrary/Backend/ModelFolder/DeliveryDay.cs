using System;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// Delivery working hours of one week day (partner local time). A "To" before "From" runs
    /// past midnight.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DeliveryDay
    {
        [DataMember]
        public DayOfWeek Day { get; set; }

        [DataMember]
        public TimeSpan From { get; set; }

        [DataMember]
        public TimeSpan To { get; set; }

        public DeliveryDay()
        {
        }

        public DeliveryDay(DayOfWeek day, TimeSpan from, TimeSpan to)
        {
            Day = day;
            From = from;
            To = to;
        }

        public bool Contains(DayOfWeek day, TimeSpan time)
        {
            if (To > From)
            {
                return day == Day && time >= From && time < To;
            }
            // Past midnight: the evening part on this day, the night part on the next one.
            var nextDay = (DayOfWeek) (((int) Day + 1) % 7);
            return (day == Day && time >= From) || (day == nextDay && time < To);
        }

        /// <summary>
        /// True inside the menu's working hours; a menu without working hours delivers always.
        /// </summary>
        public static bool IsDeliveryAvaliable(DayOfWeek day, TimeSpan time)
        {
            var menu = Engine.Instance.Model.Menu;
            if (menu == null || menu.DeliveryDays == null || menu.DeliveryDays.Count == 0)
            {
                return true;
            }
            foreach (var deliveryDay in menu.DeliveryDays)
            {
                if (deliveryDay.Contains(day, time))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
