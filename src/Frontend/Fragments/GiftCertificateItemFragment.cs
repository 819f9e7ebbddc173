/*
 * Page listing the backend's gift certificates, one row each with name, description and price, in
 * a vertical RecyclerView. Tapping a row stores that certificate on the hosting
 * GiftCertificateActivity. It then passes the certificate to the backend together with the image
 * chosen earlier on that activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BackendLibrary.Backend.ModelFolder.GiftCertificates;
using System.Collections.Generic;
using BackendLibrary;
using Frontend.Helpers;
using Java.Lang;
using System.Linq;
using Frontend.Activities;
using Android.Support.V7.Widget;
using BackendLibrary.Utils.i18n;
using Android.Support.V4.App;

namespace Frontend.Fragments
{
    public partial class GiftCertificateItemFragment : global::Android.Support.V4.App.Fragment
    {
        RecyclerView _certificateGiftsList;

        CertificateGiftsAdapter2 _certificateGiftsAdapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View result = inflater.Inflate(Resource.Layout.ItemsListFragment, container, false);

            result.FindViewById<TextView>(Resource.Id.titleText).Text = I18N.SELECT_GIFT_CERTIFICATE;

            _certificateGiftsList = result.FindViewById<RecyclerView>(Resource.Id.list);

            // The host must be a GiftCertificateActivity or this cast throws.
            _certificateGiftsAdapter = new CertificateGiftsAdapter2((GiftCertificateActivity)Activity);

            // Stable ids come from GetItemId below.
            _certificateGiftsAdapter.HasStableIds = true;
            _certificateGiftsList.HasFixedSize = true;

            var layoutManager = new LinearLayoutManager(Activity);

            _certificateGiftsList.SetLayoutManager(layoutManager);
            _certificateGiftsList.SetAdapter(_certificateGiftsAdapter);

            return result;
        }

        public partial class CertificateGiftsAdapter2 : UniversalRecyclerAdapter2<GiftCertificateItem>
        {
            /// <summary>
            /// Weak so the adapter does not keep the activity alive; once the activity is
            /// collected, taps are ignored.
            /// </summary>
            WeakReference<GiftCertificateActivity> _activityRef;

            /// <summary>
            /// Id 3 gives 1 + 30 = 31, unique per certificate id. A position outside the list is
            /// caught and gives -1.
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

                // One row per certificate, all of the same item type.
                foreach (var giftCertificateItem in LpBackend.Instance.GiftCertificateItems)
                {
                    items.Add(new AdapterItem(dataItem: giftCertificateItem, itemType: Resource.Id.bottom_button));
                }

                return items;
            }

            protected override void ProceedWithItem(AdapterViewHolder viewHolder, int itemType, GiftCertificateItem dataItem)
            {
                switch (itemType)
                {
                    case Resource.Id.bottom_button:
                        {
                            // Views are looked up on every bind, because RecyclerView reuses
                            // holders for different certificates.
                            var mainView = viewHolder.FindViewById<View>(Resource.Id.certificateContainer);
                            var nameText = viewHolder.FindViewById<TextView>(Resource.Id.certificateName);
                            var descriptionText = viewHolder.FindViewById<TextView>(Resource.Id.certificateDescription);
                            var priceText = viewHolder.FindViewById<TextView>(Resource.Id.certificatePrice);

                            // The whole container is the tap target and carries the certificate id
                            // as its tag.
                            mainView.SetOnClickListener(this);
                            mainView.SetTag(Resource.Id.tag_id, dataItem.Id);
                            nameText.Text = dataItem.Name;
                            descriptionText.Text = dataItem.Description;
                            // The price string comes already formatted from the certificate
                            // itself.
                            priceText.Text = dataItem.GetPriceToShow();
                        }
                        break;
                }
            }

            public override void OnClick(global::Android.Views.View v)
            {
                switch (v.Id)
                {
                    case Resource.Id.certificateContainer:
                        {
                            // Finds the tapped certificate by the tag id; null if the backend list
                            // no longer has it.
                            var selectedCertificateItem = LpBackend.Instance.GiftCertificateItems.FirstOrDefault(item => item.Id == (int)v.GetTag(Resource.Id.tag_id));

                            GiftCertificateActivity giftCertificateActivity = null;

                            _activityRef.TryGetTarget(out giftCertificateActivity);

                            if (giftCertificateActivity != null)
                            {
                                giftCertificateActivity.SelectedCertificateGift = selectedCertificateItem;

                                // Both selections go to the backend; SelectedCertificateImage is
                                // the value the image list stored on the same activity.
                                LpBackend.Instance.OnClickedGiftCertificateItem(giftCertificateActivity.SelectedCertificateGift, giftCertificateActivity.SelectedCertificateImage);
                            }
                        }
                        break;
                }

            }
        }
    }
}
