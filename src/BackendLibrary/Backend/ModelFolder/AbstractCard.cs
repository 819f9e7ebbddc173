/*
 * Base type for every card in the model, holding identity, version, preview text, priority and
 * preview image. Both serializer attributes are present, so cards can go through DataContract and
 * binary serialization alike. The static comparator orders cards by descending priority.
 * Subclasses override the screen element type to choose how the card is drawn.
 */
using System;
using System.Runtime.Serialization;
using BackendLibrary.UserInterface;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// Root of everything shown as a card: identity, version (changes refresh the cached images)
    /// and the preview.
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class AbstractCard : IMainScreenElement
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public long Version { get; set; }

        [DataMember]
        public string PreviewText { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public LPImage PreviewImage { get; set; }

        /// <summary>
        /// Lets deserializers and parameterless subclass constructors create an instance.
        /// </summary>
        protected AbstractCard()
        {
        }

        protected AbstractCard(int id, long version, string previewText, int priority)
        {
            Id = id;
            Version = version;
            PreviewText = previewText;
            Priority = priority;
        }

        /// <summary>
        /// Higher priority first, as the other priority comparators of the model.
        /// </summary>
        public static int PriorityComparator(AbstractCard first, AbstractCard second)
        {
            // Equal priorities return 0. Otherwise the higher priority sorts first: priorities 5
            // and 3 give -1, so the card with 5 comes first.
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

        /// <summary>
        /// The screen type argument is ignored here. Subclasses may override the method to return
        /// another element type.
        /// </summary>
        public virtual MainScreenElementType GetScreenCardType(ApplicationScreenType type = ApplicationScreenType.Default)
        {
            return MainScreenElementType.SimpleCardElement;
        }

        public override string ToString()
        {
            // Example: a Bill with Id 7 and preview "Water" prints "Bill (7, Water)".
            return GetType().Name + " (" + Id + ", " + PreviewText + ")";
        }
    }
}
