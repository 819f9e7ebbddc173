/*
 * Page listing gift certificate images from the backend, one tappable, fixed-size image row each,
 * in a vertical RecyclerView. Tapping an image stores it as the selected image on the hosting
 * GiftCertificateActivity and notifies the backend. On attach the fragment hands the activity a
 * weak reference to itself. OnContentUpdated refreshes the list from the backend's current data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

using BackendLibrary;
using BackendLibrary.Backend.ModelFolder.GiftCertificates;
using BackendLibrary.Utils.i18n;

using Frontend.Activities;
using Frontend.Helpers;

namespace Frontend.Fragments
{
    public partial class GiftCertificateImagesFragment : global::Android.Support.V4.App.Fragment
    {
        RecyclerView _certificatesList;

        /// <summary>
        /// Set in OnCreateView; OnContentUpdated relies on it, so it must not be called before the
        /// view exists.
        /// </summary>
        CertificateImagesAdapter2 _certificateImagesAdapter;

        public partial class CertificateImagesAdapter2 : UniversalRecyclerAdapter2<GiftCertificateImage>
        {
            /// <summary>
            /// Weak so the adapter does not keep the activity alive; once the activity is
            /// collected, taps do nothing.
            /// </summary>
            WeakReference<GiftCertificateActivity> _activityRef;

            int _certificateImageHeight;
            int _certificateImageWidth;

            /// <summary>
            /// Stable ids are derived from the image id: Id 7 gives 1 + 70 = 71. A position past
            /// the list end is caught and yields -1. HasStableIds in OnCreateView depends on these
            /// staying unique.
            /// </summary>
            public override long GetItemId(int position)
            {
                try
                {
                    var item = _items[position];
                    switch (item.ItemType)
                    {
                        case Resource.Id.bottom_button:
                            return 1 + item.DataItem.Id * 10;
                    }

                }
                catch(ArgumentOutOfRangeException)
                {
                }

                return -1;
            }

            protected override IList<AdapterItem> GetAdapterItemList()
            {
                List<AdapterItem> items = new List<AdapterItem>();

                // Every image becomes one row, all with the same item type.
                foreach (var giftCertificateImage in LpBackend.Instance.GiftCertificateImages)
                {
                    items.Add(new AdapterItem(dataItem: giftCertificateImage, itemType: Resource.Id.bottom_button));
                }

                return items;
            }

            protected override void ProceedWithItem(AdapterViewHolder viewHolder, int itemType, GiftCertificateImage dataItem)
            {
                switch (itemType)
                {
                    case Resource.Id.bottom_button:
                        {
                            var certificateImageView = viewHolder.FindViewById<ImageView>(Resource.Id.certificateImageView);
                            // The tag carries the image id so OnClick can find the image again;
                            // the adapter itself is the listener.
                            certificateImageView.SetTag(Resource.Id.tag_id, dataItem.Id);
                            certificateImageView.SetOnClickListener(this);

                            certificateImageView.LayoutParameters.Height = _certificateImageHeight;
                            certificateImageView.LayoutParameters.Width = _certificateImageWidth;

                            // The preview image is passed as the cached copy, keyed by the image
                            // id and loaded at the row's fixed size.
                            LoadImageAsynchronously(
                                imageView: certificateImageView,
                                taskKey: dataItem.Id,
                                viewHolder: viewHolder,
                                cachedImage: dataItem.PreviewImage.Image,
                                uniqueKey: "" + dataItem.Id,
                                width: _certificateImageWidth,
                                height: _certificateImageHeight
                            );
                        }
                        break;
                }
            }

            public override void OnClick(global::Android.Views.View v)
            {
                switch (v.Id)
                {
                    case Resource.Id.certificateImageView:
                        {
                            // FirstOrDefault gives null when the backend list no longer holds this
                            // id, and that null is then what gets stored and reported.
                            var selectedCertificateImage = LpBackend.Instance.GiftCertificateImages.FirstOrDefault(item => item.Id == (int)v.GetTag(Resource.Id.tag_id));

                            GiftCertificateActivity giftCertificateActivity = null;

                            _activityRef.TryGetTarget(out giftCertificateActivity);

                            if (giftCertificateActivity != null)
                            {
                                // Stored on the activity, where the certificate list later reads
                                // it when a certificate is picked.
                                giftCertificateActivity.SelectedCertificateImage = selectedCertificateImage;

                                LpBackend.Instance.OnClickedGiftCertificateImage(selectedCertificateImage);
                            }
                        }
                        break;
                }

            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View result = inflater.Inflate(Resource.Layout.ImagesListFragment, container, false);

            result.FindViewById<TextView>(Resource.Id.titleText).Text = I18N.SELECT_GIFT_IMAGE;

            _certificatesList = result.FindViewById<RecyclerView>(Resource.Id.list);

            // The host must be a GiftCertificateActivity or this cast throws.
            _certificateImagesAdapter = new CertificateImagesAdapter2((GiftCertificateActivity)Activity);

            _certificateImagesAdapter.HasStableIds = true;
            _certificatesList.HasFixedSize = true;

            var layoutManager = new LinearLayoutManager(this.Activity);

            _certificatesList.SetLayoutManager(layoutManager);
            _certificatesList.SetAdapter(_certificateImagesAdapter);

            return result;
        }

        public void OnContentUpdated()
        {
            _certificateImagesAdapter.Update(-1);
        }

        /// <summary>
        /// The host must be a GiftCertificateActivity: the as cast gives null on any other host,
        /// and the assignment then throws.
        /// </summary>
        public override void OnAttach(Android.App.Activity activity)
        {
            base.OnAttach(activity);

            (activity as GiftCertificateActivity).FragmentReference = new WeakReference<GiftCertificateImagesFragment>(this);
        }
    }
}
