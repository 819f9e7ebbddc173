/*
 * Constructor of the gift certificate image list adapter. It holds the activity only through a
 * weak reference, reads the preview icon size once from the platform configuration, and registers
 * the list item layout under the bottom_button id in ItemViewTypes.
 */
using System;
using Frontend.Activities;
using BackendLibrary;

namespace Frontend.Fragments
{
    public partial class GiftCertificateImagesFragment
    {
        public partial class CertificateImagesAdapter2
        {
            public CertificateImagesAdapter2(GiftCertificateActivity activity)
            {
                // A weak reference does not keep the activity alive if the activity is destroyed
                // while the adapter still exists.
                _activityRef = new WeakReference<GiftCertificateActivity>(activity);

                // The size is read once here and kept in the two fields.
                var imageSize = LpBackend.Instance.PlatformConfiguration.GetPreviewIconSize();
                _certificateImageWidth = imageSize.Width;
                _certificateImageHeight = imageSize.Height;

                ItemViewTypes[Resource.Id.bottom_button] = Resource.Layout.gift_certificate_image_list_item;
            }
        }
    }
}
