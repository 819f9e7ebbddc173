using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.Network.Requests
{
    public class DownloadImageRequest : Request
    {
        private LPImage _image;

        public DownloadImageRequest(LPImage image) : base("")
        {
            this._image = image;
        }

        public override void Generate()
        {
            var request = "?" + _image.ImageUrl + "&nocache=" + LpDateTime.DateTimeTotalMillis(LpDateTime.Now) + "&width=" + _image.Size.Width + "&height=" + _image.Size.Height;
            switch (_image.ImageType)
            {
                case LPImageType.CardImage:
                case LPImageType.CardPreview:
                case LPImageType.GiftCertificateImage:
                    request += "&type=card-image";
                    break;

                case LPImageType.ParentSection:
                case LPImageType.ChildSection:
                    request += "&type=section-image";
                    break;

                case LPImageType.MenuCategoryImage:
                case LPImageType.MenuItemImagePreview:
                case LPImageType.MenuItemImageBig:
                case LPImageType.MenuCardPreview:
                case LPImageType.MenuCardBig:
                case LPImageType.DOCategoryImage:
                case LPImageType.DOMenuPositionImage:
                    request += "&type=delivery-image";
                    break;
            }

            GenerateGetRequest(request);
        }
    }
}
