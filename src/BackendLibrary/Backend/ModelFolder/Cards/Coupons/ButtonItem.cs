using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    /// <summary>
    /// One button of an open-url or make-call card: its title (PreviewText), the url or phone
    /// (ActionText) and the optional social group id.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ButtonItem
    {
        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public string PreviewText { get; set; }

        [DataMember]
        public string ActionText { get; set; }

        [DataMember]
        public string GroupId { get; set; }

        public ButtonItem()
        {
        }

        public ButtonItem(int priority, string title, string action, string id)
        {
            Priority = priority;
            PreviewText = title;
            ActionText = action;
            GroupId = id;
        }

        public static int PriorityComparator(ButtonItem first, ButtonItem second)
        {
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
