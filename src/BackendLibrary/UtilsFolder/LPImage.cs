/*
 * Describes one image tied to a backend object: its kind, pixel size, owning object id and
 * version, and source URL, with the downloaded bytes held apart. Instances are built only through
 * the static factories, which pair each kind with a size read from the shared platform
 * configuration or with a fixed size. The identity fields are readonly and serialized as data
 * members. The byte array is left out of serialization, so it has to be filled in after creation
 * or after deserialization. ToString builds a kind-specific key from the id and size.
 */
using BackendLibrary.Backend;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.GiftCertificates;
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.UtilsFolder
{
	[Serializable]
	[DataContract]
	public class LPImage
	{
		/// <summary>
		/// Set by the factory, and ToString switches on it to pick the key prefix.
		/// </summary>
		[DataMember]
		public readonly LPImageType ImageType;
		[DataMember]
		public readonly ImageSize Size;
		[DataMember]
		public readonly int ObjectId;
		[DataMember]
		public readonly long Version;
		[DataMember]
		public readonly string ImageUrl;
		/// <summary>
		/// Not serialized, so it is null after deserialization and IsLoaded returns false until the
		/// bytes are assigned again.
		/// </summary>
		[NonSerialized]
		public byte[] Image;

		/// <summary>
		/// The factories read sizes from LpBackend.Instance.PlatformConfiguration on each call, so
		/// the size matches the configuration at the moment of creation.
		/// </summary>
		public static LPImage CreateCardImage(AbstractCard card, string imageUrl)
		{
			return new LPImage(LPImageType.CardImage, LpBackend.Instance.PlatformConfiguration.GetCardImageSize(), card.Id, card.Version, imageUrl);
		}

		public static LPImage CreateInviteFriendCardImage(InviteFriendCard card, string imageUrl)
		{
			// Uses a fixed size instead of a configured one: ImageSize takes height first, so this
			// is 800 wide by 400 high.
			return new LPImage(LPImageType.CardImage, new ImageSize(400, 800), card.Id, card.Version, imageUrl);
		}

        public static LPImage CreatePreviewImage(AbstractCard card, string imageUrl)
		{
			return new LPImage(LPImageType.CardPreview, LpBackend.Instance.PlatformConfiguration.GetPreviewIconSize(), card.Id, card.Version, imageUrl);
		}

		public static LPImage CreateGiftCertificateImage(GiftCertificateImage certificateImage, string imageUrl)
		{
			// Uses the configured preview icon size, together with the certificate's own id and
			// version.
			return new LPImage(LPImageType.GiftCertificateImage, LpBackend.Instance.PlatformConfiguration.GetPreviewIconSize(), certificateImage.Id, certificateImage.Version, imageUrl);
		}

        public static LPImage CreateSpecialCardPreviewImage(AbstractCard card, string imageUrl)
		{
            return new LPImage(LPImageType.CardPreview, LpBackend.Instance.PlatformConfiguration.GetSpecialCardImageSize(), card.Id, card.Version, imageUrl);
		}

		public static LPImage CreateParentSectionImage(int id, long version)
		{
			// Passes an empty URL, unlike the other factories, which pass on the caller's URL.
			return new LPImage(LPImageType.ParentSection, LpBackend.Instance.PlatformConfiguration.GetParentSectionHeaderImageSize(), id, version, "");
		}

		public static LPImage CreateChildSectionImage(int id, long version, string imageUrl)
		{
			return new LPImage(LPImageType.ChildSection, LpBackend.Instance.PlatformConfiguration.GetChildSectionHeaderImageSize(), id, version, imageUrl);
		}

		public static LPImage CreateMenuCategoryImage(int id, long version, string imageUrl)
		{
			return new LPImage(LPImageType.DOCategoryImage, LpBackend.Instance.PlatformConfiguration.GetMenuCategoryImageSize(), id, version, imageUrl);
		}

		public static LPImage CreateMenuCardPreviewImage(AbstractCard card, string imageUrl)
		{
			return new LPImage(LPImageType.MenuItemImagePreview, LpBackend.Instance.PlatformConfiguration.GetMenuItemPreviewImage(), card.Id, card.Version, imageUrl);
		}

		public static LPImage CreateMenuCardBigImage(AbstractCard card, string imageUrl)
		{
			return new LPImage(LPImageType.MenuItemImageBig, LpBackend.Instance.PlatformConfiguration.GetCardImageSize(), card.Id, card.Version, imageUrl);
		}

        public static LPImage CreateDOMenuPositionImage(int id, long version, string imageUrl)
        {
            return new LPImage(LPImageType.DOMenuPositionImage, LpBackend.Instance.PlatformConfiguration.GetMenuItemPreviewImage(), id, version, imageUrl);
        }

        public static LPImage CreateMenuItemPreviewImage(MenuItem menuItem, string imageUrl)
		{
			return new LPImage(LPImageType.MenuItemImagePreview, LpBackend.Instance.PlatformConfiguration.GetMenuItemPreviewImage(), menuItem.Id, menuItem.Version, imageUrl);
		}

		public static LPImage CreateMenuItemBigImage(MenuItem menuItem, string imageUrl)
		{
			return new LPImage(LPImageType.MenuItemImageBig, LpBackend.Instance.PlatformConfiguration.GetMenuItemBigImageSize(), menuItem.Id, menuItem.Version, imageUrl);
		}

		/// <summary>
		/// Private, so outside code gets instances only from the factories, and the attribute lets
		/// Json.NET call it during deserialization by matching parameters to the same-named
		/// members.
		/// </summary>
		[Newtonsoft.Json.JsonConstructor]
		private LPImage(LPImageType imageType, ImageSize size, int objectId, long version, string imageUrl)
		{
			ImageType = imageType;
			Size = size;
			ObjectId = objectId;
			Version = version;
			ImageUrl = imageUrl;
		}

		public bool IsLoaded()
		{
			return Image != null;
		}

		public override string ToString()
		{
			// Example: a CardPreview with ObjectId 12 and size width 100, height 50 gives
			// "preview_12(100x50)".
			var sizeText = "(" + Size.Width + "x" + Size.Height + ")";
			switch (ImageType)
			{
				// Gift certificate and card images share the "card-image_" prefix, so their keys
				// differ only by id and size.
				case LPImageType.GiftCertificateImage:
					return "card-image_" + ObjectId + sizeText;
				case LPImageType.CardImage:
					return "card-image_" + ObjectId + sizeText;
				case LPImageType.CardPreview:
					return "preview_" + ObjectId + sizeText;
				case LPImageType.ParentSection:
					return "parent-section_" + ObjectId + sizeText;
				case LPImageType.ChildSection:
					return "child-section_" + ObjectId + sizeText;
				case LPImageType.MenuCategoryImage:
				case LPImageType.DOCategoryImage:
					return "menu-category-image_" + ObjectId + sizeText;
				case LPImageType.MenuItemImagePreview:
                case LPImageType.DOMenuPositionImage:
					return "menu-item-image-preview_" + ObjectId + sizeText;
				case LPImageType.MenuItemImageBig:
					return "menu-item-image-big_" + ObjectId + sizeText;
				// Kinds with no case here, such as InfoScreenImage, fall back to object's
				// ToString, which returns the type's full name.
				default:
					return base.ToString();
			}
		}

		public static LPImage CreateInfoScreenImage(string imageUrl, long version)
		{
			// Uses a fixed size of 796 wide by 359 high and -1 as the object id, because no
			// backend object is given.
			return new LPImage(LPImageType.InfoScreenImage, new ImageSize(359, 796), -1, version, imageUrl);
		}

	}
}
