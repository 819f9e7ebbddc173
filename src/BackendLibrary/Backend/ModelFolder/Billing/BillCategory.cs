/*
 * Groups cards under a named, prioritized heading that appears on the main screen as a section
 * header.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BackendLibrary.UserInterface;

namespace BackendLibrary.Backend.ModelFolder.Billing
{
    [Serializable]
    [DataContract]
    public class BillCategory : IMainScreenElement
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Both constructors start with an empty list. DataContractSerializer skips constructors,
        /// so after deserialization the list is whatever the data held.
        /// </summary>
        [DataMember]
        public List<AbstractCard> Cards { get; set; }

        public BillCategory()
        {
            Cards = new List<AbstractCard>();
        }

        public BillCategory(int id, int priority, string name)
        {
            Id = id;
            Priority = priority;
            Name = name;
            Cards = new List<AbstractCard>();
        }

        public static int PriorityComparator(BillCategory first, BillCategory second)
        {
            // Higher priority first: priorities 2 and 9 give 1, so the category with 9 sorts
            // before.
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

        public MainScreenElementType GetScreenCardType(ApplicationScreenType type = ApplicationScreenType.Default)
        {
            return MainScreenElementType.SectionHeaderElement;
        }
    }
}
