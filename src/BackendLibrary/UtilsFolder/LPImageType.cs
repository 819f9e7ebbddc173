
/*
 * Kinds of images handled: cards, gift certificates, sections, menu items, info screen, DO
 * categories and positions.
 */
namespace BackendLibrary.UtilsFolder
{
	public enum LPImageType
	{
		CardImage,
		CardPreview,
		GiftCertificateImage,
		ParentSection,
		ChildSection,
		MenuCategoryImage,
		MenuItemImagePreview,
		MenuItemImageBig,
		MenuCardPreview,
		MenuCardBig,
        InfoScreenImage,
        DOCategoryImage,
        DOMenuPositionImage
	}
}
