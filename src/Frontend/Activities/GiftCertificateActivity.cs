/*
 * Hosts the two fragments of the gift certificate purchase and keeps the picture and certificate
 * the user chose as properties the fragments read and set. The intent's ShowItemsExtra decides
 * which fragment fills the container, both on creation and, because the activity is single-top, on
 * every new intent that reaches the running instance. The reported screen type is taken from
 * whichever fragment is in the container.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder.GiftCertificates;
using Frontend.Fragments;

namespace Frontend.Activities
{
    /// <summary>
    /// Gift certificate purchase: first the picture is chosen (GiftCertificateImagesFragment),
    /// then the certificate (GiftCertificateItemFragment). The choices are kept here.
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class GiftCertificateActivity : BaseActivity
    {
        /// <summary>
        /// Intent extra: true opens the certificate list, false (default) the picture list.
        /// </summary>
        public const string ShowItemsExtra = "SHOW_GIFT_CERTIFICATE_ITEMS";

        /// <summary>
        /// Lives on the activity, so the choice survives the swap from the picture fragment to the
        /// certificate fragment.
        /// </summary>
        public GiftCertificateImage SelectedCertificateImage { get; set; }

        public GiftCertificateItem SelectedCertificateGift { get; set; }

        /// <summary>
        /// Held weakly, so this reference alone does not keep the fragment alive.
        /// </summary>
        public WeakReference<GiftCertificateImagesFragment> FragmentReference { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_gift_certificate);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = "";

            ShowFragment(Intent);
        }

        protected override void OnNewIntent(Android.Content.Intent intent)
        {
            base.OnNewIntent(intent);
            // Replaces the stored intent so later reads of Intent see the newest extras.
            Intent = intent;
            ShowFragment(intent);
        }

        public override ApplicationScreenType GetCurrentScreenType()
        {
            // Anything other than the certificate fragment, including an empty container, counts
            // as the pictures screen.
            return SupportFragmentManager.FindFragmentById(Resource.Id.fragment_container) is GiftCertificateItemFragment
                ? ApplicationScreenType.GiftCertificateItemScreen
                : ApplicationScreenType.GiftCertificateImagesScreen;
        }

        /// <summary>
        /// The certificate list goes on the back stack, so Back returns to the pictures.
        /// </summary>
        private void ShowFragment(Android.Content.Intent intent)
        {
            var transaction = SupportFragmentManager.BeginTransaction();
            if (intent.GetBooleanExtra(ShowItemsExtra, false))
            {
                transaction.Replace(Resource.Id.fragment_container, new GiftCertificateItemFragment());
                // When the container is empty, as when the activity opens straight on
                // certificates, no back-stack entry is added and Back closes the activity.
                if (SupportFragmentManager.FindFragmentById(Resource.Id.fragment_container) != null)
                {
                    transaction.AddToBackStack(null);
                }
            }
            else
            {
                // The picture list is never added to the back stack.
                transaction.Replace(Resource.Id.fragment_container, new GiftCertificateImagesFragment());
            }
            // Lets the commit go through even after the state was saved, as when a new intent
            // arrives while paused; such a commit can be lost if the activity is later restored.
            transaction.CommitAllowingStateLoss();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Up acts like Back, so it pops the certificate list to return to the pictures.
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
