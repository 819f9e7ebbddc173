using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.UserInterface;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// Base of the sections of the main screen and of the menu categories: a titled group of cards
    /// with a header image.
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class AbstractSection : IMainScreenElement
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public string HeaderText { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public long Version { get; set; }

        [DataMember]
        public LPImage HeaderImage { get; set; }

        protected AbstractSection()
        {
        }

        protected AbstractSection(int id, int priority, string text, string description, long version, LPImage headerImage)
        {
            Id = id;
            Priority = priority;
            HeaderText = text;
            Description = description;
            Version = version;
            HeaderImage = headerImage;
        }

        /// <summary>
        /// The shown and loyalty cards of this section that have not expired, best first (see
        /// Card.Weight). A section keeps no list of its own: the cards name their section.
        /// </summary>
        public virtual List<Card> Cards
        {
            get
            {
                if (Engine.Instance == null || Engine.Instance.Model == null)
                {
                    return new List<Card>();
                }
                var cards = Engine.Instance.Model.VisibleCards.Where(card => card != null && card.SectionId == Id && !card.IsExpired()).ToList();
                Card.SortByWeight(cards);
                return cards;
            }
        }

        /// <summary>
        /// A section is visible while it has something to show.
        /// </summary>
        public virtual bool IsVisibile()
        {
            return Cards.Count > 0;
        }

        public static int PriorityComparator(AbstractSection first, AbstractSection second)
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

        public virtual MainScreenElementType GetScreenCardType(ApplicationScreenType type = ApplicationScreenType.Default)
        {
            return MainScreenElementType.SectionHeaderElement;
        }
    }
}
