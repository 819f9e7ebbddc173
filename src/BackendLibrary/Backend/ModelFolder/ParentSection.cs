/*
 * A top-level section that owns a list of child sections and a count of cards to show. Its header
 * image comes from LPImage, and its visibility also counts visible children.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.ModelFolder
{
    [Serializable]
    [DataContract]
    public class ParentSection : Section
	{
        [DataMember]
        public int CardsCountToShow { get; set; }
        
        [DataMember]
        public int ServerCardsCountToShow { get; set; }
        
        /// <summary>
        /// The initializer means a section built by either constructor starts with an empty,
        /// non-null list.
        /// </summary>
        [DataMember]
        public List<ChildSection> ChildSections = new List<ChildSection>();
        
		public ParentSection()
		{
		}

		public ParentSection(int id, int priority, string text, long version, String description, int cardsCountToShow)
            : base(id, priority, text, version, LPImage.CreateParentSectionImage(id, version), description)
		{
            CardsCountToShow = cardsCountToShow;
            // Both counts start from the same argument; CardsCountToShow has its own public
            // setter, so the two can differ afterwards.
            ServerCardsCountToShow = cardsCountToShow;
        }

        /// <summary>
        /// Visible with cards of its own or with a visible child section.
        /// </summary>
        public override bool IsVisibile()
        {
            return base.IsVisibile() || ChildSections.Exists(child => child.IsVisibile());
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendLine("ParentSection");
            // Only the common section fields are printed; the child sections are left out.
            builder.Append(base.ToString());
            return builder.ToString();
        }
    }
}
