/*
 * Base class for parent and child sections, built on AbstractSection with id, priority, text,
 * description, version and header image. It adds a readable dump of the common fields, and a
 * lookup by id in the engine's loaded sections.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.ModelFolder
{
    [Serializable]
    [DataContract]
    public class Section : AbstractSection
	{
        public Section()
        {
        }

        /// <summary>
        /// The arguments are passed to AbstractSection in a different order: description comes
        /// before version and headerImage.
        /// </summary>
        public Section(int id, int priority, string text, long version, LPImage headerImage, string description) 
            : base(id, priority, text, description, version, headerImage)
        {
        }
        
        public enum SectionType { Parent, Child }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendLine(" - sectionId: " + Id);
            builder.AppendLine(" - version: " + Version);
            builder.AppendLine(" - text: " + HeaderText);
            // IsVisibile is virtual, so for a ParentSection this line also reflects whether any
            // child section is visible.
            builder.AppendLine(" - isVisibile: " + IsVisibile());
            // The byte length is read only after IsLoaded returns true, so an image that is not
            // loaded prints as null bytes.
            if (HeaderImage.IsLoaded())
            {
                builder.AppendLine(" - headerImage: " + HeaderImage.Image.Length + " bytes");
            }
            else
            {
                builder.AppendLine(" - headerImage: null bytes");
            }
            return builder.ToString();
        }

        public static Section GetSectionById(int id)
        {
            // Searches the sections of Engine.Instance.Model and returns null when no section has
            // this id, so the engine model must be loaded first.
            return Engine.Instance.Model.Sections.FirstOrDefault(section => section.Id == id);
        }
    }
}
