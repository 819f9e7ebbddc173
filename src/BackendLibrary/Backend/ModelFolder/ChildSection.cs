/*
 * Holds a child section's settings: its parent's id, whether an image is shown, the image URL,
 * optional colour bytes and a wide-card flag. The constructor builds the header image from id,
 * version and imageUrl through LPImage before the base Section stores it. The card type for the
 * main screen then depends only on IsWide.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.ModelFolder
{
	[Serializable]
	[DataContract]
	public class ChildSection : Section
	{
        [DataMember]
        public readonly int ParentId;

        [DataMember]
        public readonly bool NeedToShowImage;

        [DataMember]
        public readonly string ImageUrl;

        [DataMember]
        public byte[] BackgroundColor { get; set; }

        [DataMember]
        public byte[] TextColor { get; set; }

        [DataMember]
        public bool IsWide { get; set; }
        
		public ChildSection()
		{
		}

		/// <summary>
		/// The header image is created by LPImage.CreateChildSectionImage from this section's id,
		/// version and imageUrl, and passed to the base as the header image.
		/// </summary>
		public ChildSection (int id, int priority, string text, int parentId, long version, string description, bool needToShowImage = false, string imageUrl = "")
            : base(id, priority, text, version, LPImage.CreateChildSectionImage(id, version, imageUrl), description)
		{
            ParentId = parentId;
            NeedToShowImage = needToShowImage;
            ImageUrl = imageUrl;
            // New sections start as normal-width cards with no custom colours; IsWide,
            // BackgroundColor and TextColor have public setters and can be changed after
            // construction.
            IsWide = false;
            BackgroundColor = null;
            TextColor = null;
        }
        
        public override UserInterface.MainScreenElementType GetScreenCardType(ApplicationScreenType type = ApplicationScreenType.Default)
        {
            // The screen type argument is ignored: IsWide alone picks the card type, so a wide
            // child section gets ChildSectionWideElement on every screen.
            return IsWide ? UserInterface.MainScreenElementType.ChildSectionWideElement : UserInterface.MainScreenElementType.ChildSectionElement;
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendLine("ChildSection");
            builder.AppendLine(" - parentId: " + ParentId);
            // The base text follows the parent id line, so the output reads as a header, then the
            // parent id, then the common section fields.
            builder.Append(base.ToString());
            return builder.ToString();
        }
    }
}
