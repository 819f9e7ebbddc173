/*
 * Constructor of the gift certificate item list adapter. It keeps the activity through a weak
 * reference, so that the adapter does not keep it alive, and registers the list item layout under
 * the bottom_button id.
 */
using System;
using Frontend.Activities;

namespace Frontend.Fragments
{
    public partial class GiftCertificateItemFragment
    {
        public partial class CertificateGiftsAdapter2
        {
            public CertificateGiftsAdapter2(GiftCertificateActivity activity)
            {
                _activityRef = new WeakReference<GiftCertificateActivity>(activity);

                ItemViewTypes[Resource.Id.bottom_button] = Resource.Layout.gift_certificate_items_list_item;
            }
        }
    }
}
