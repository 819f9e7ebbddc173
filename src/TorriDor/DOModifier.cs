/*
 * Represents one selectable modifier with a title and a price. Its rank inside a group comes from
 * its position in that group's ModifierIds list, so earlier ids sort first. The price is formatted
 * the same way as prices elsewhere in the engine, except that a zero price gives an empty string.
 */
using BackendLibrary;
using TorriDor.Modules.DigitalOrdering;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.UtilsFolder;
using TorriDor;
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace TorriDor
{
    [Serializable, DataContract]
    public class DOModifier : BaseDOEntity
    {
        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public decimal Price { get; set; }

        public int GetPriority(DOGroupModifier gm)
        {
            // The priority is the id count minus the index. With 4 ids, index 0 gives 4 and index
            // 3 gives 1. An id not in the list gets index -1, which gives count + 1 and ranks
            // above every listed modifier.
            return gm.ModifierIds.Count - gm.ModifierIds.FindIndex(obj => obj == Id);
        }

        public DOModifier()
        {
        }

        public string FormattedPrice
        {
            get
            {
                // A free modifier shows no price text at all.
                if (Price == decimal.Zero)
                {
                    return "";
                }
                NumberFormatInfo afmt = (NumberFormatInfo) CultureInfo.InvariantCulture.NumberFormat.Clone();
                afmt.NumberGroupSeparator = " ";
                string priceStr = Price.ToString("#,#.00", afmt);
                if (priceStr.StartsWith("."))
                {
                    priceStr = priceStr.Insert(0, "0");
                }
                return LpBackend.Instance.CurrencyFormat(priceStr);
            }
        }


        /// <summary>
        /// Orders modifiers by descending rank within the given group, so they follow that group's
        /// ModifierIds order.
        /// </summary>
        public static int PriorityComparator(DOGroupModifier gm, DOModifier first, DOModifier second)
        {
            if (first.GetPriority(gm) != second.GetPriority(gm))
            {
                return first.GetPriority(gm) > second.GetPriority(gm) ? -1 : 1;
            }
            return 0;
        }
    }
}
