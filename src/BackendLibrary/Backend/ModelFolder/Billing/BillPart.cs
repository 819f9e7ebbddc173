/*
 * One titled amount in a bill's breakdown, ordered among its siblings by descending priority.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Billing
{
    /// <summary>
    /// A line of a bill's detalization.
    /// </summary>
    [Serializable]
    [DataContract]
    public class BillPart
    {
        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public double Value { get; set; }

        public BillPart()
        {
        }

        public BillPart(string title, int priority, double value)
        {
            Title = title;
            Priority = priority;
            Value = value;
        }

        public static int PriorityComparator(BillPart first, BillPart second)
        {
            // Equal priorities return 0. Otherwise, priorities 4 and 1 give -1, so the part with 4
            // is listed first.
            if (first.Priority != second.Priority)
            {
                if (first.Priority <= second.Priority)
                {
                    return 1;
                }
                return -1;
            }
            return 0;
        }
    }
}
