/*
 * Shows the e-mail step of a gift certificate purchase on screen and starts the payment. Show and
 * ShowIncorrectEmail may be called from any thread: both post to the main looper and work on the
 * last live GiftCertificateActivity, and do nothing when there is none. Only the item id, the
 * image id and the e-mail travel in the arguments; OnCreateView looks the item and the image up
 * again in the backend's lists. Pay checks the address, reports a bad one through the backend's
 * frontend callback, and otherwise stores a payment model on the engine and schedules the
 * bound-bank-cards task.
 */
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.GiftCertificates;
using BackendLibrary.Backend.PaymentProcessing.GetBoundBankCards;
using BackendLibrary.Utils.i18n;
using Frontend.Activities;
using Frontend.Helpers;
using TorriDor;

namespace Frontend.Fragments
{
    /// <summary>
    /// Last step of buying a gift certificate, after the picture and the certificate: the e-mail
    /// the certificate is sent to. A correct address starts the payment of the certificate.
    /// </summary>
    public class GiftCertificateFormFragment : global::Android.Support.V4.App.Fragment
    {
        private GiftCertificateItem _certificateItem;
        private GiftCertificateImage _certificateImage;
        private EditText _emailInput;

        /// <summary>
        /// Only the ids go into the bundle, so the form can be recreated from its arguments; the
        /// objects themselves are looked up again in OnCreateView.
        /// </summary>
        public static GiftCertificateFormFragment NewInstance(GiftCertificateItem certificateItem, GiftCertificateImage certificateImage, string email)
        {
            var arguments = new Bundle();
            arguments.PutInt(Consts.ItemId, certificateItem.Id);
            arguments.PutInt(Consts.ImageId, certificateImage.Id);
            arguments.PutString(Consts.Email, email);
            return new GiftCertificateFormFragment { Arguments = arguments };
        }

        /// <summary>
        /// The form goes over the certificate list of the gift certificate screen in front; Back
        /// returns to the list.
        /// </summary>
        public static void Show(GiftCertificateItem certificateItem, GiftCertificateImage certificateImage, string email)
        {
            new Handler(Looper.MainLooper).Post(() =>
            {
                var activity = BaseActivity.GetAliveActivities().OfType<GiftCertificateActivity>().LastOrDefault();
                if (activity == null)
                {
                    return;
                }
                // The form replaces whatever is in the fragment container, and the back stack
                // entry brings the previous fragment back on Back. CommitAllowingStateLoss lets
                // the commit run even after the activity has saved its state.
                activity.SupportFragmentManager.BeginTransaction()
                    .Replace(Resource.Id.fragment_container, NewInstance(certificateItem, certificateImage, email))
                    .AddToBackStack(null)
                    .CommitAllowingStateLoss();
            });
        }

        /// <summary>
        /// Marks the e-mail field of the form on screen.
        /// </summary>
        public static void ShowIncorrectEmail()
        {
            new Handler(Looper.MainLooper).Post(() =>
            {
                var activity = BaseActivity.GetAliveActivities().OfType<GiftCertificateActivity>().LastOrDefault();
                // The form is only marked while it is the fragment in the container; if another
                // fragment is there, or the view is not yet created, nothing happens.
                var form = activity == null ? null : activity.SupportFragmentManager.FindFragmentById(Resource.Id.fragment_container) as GiftCertificateFormFragment;
                if (form != null && form._emailInput != null)
                {
                    form._emailInput.Error = I18N.PERSONAL_INFO_SCREEN_ENTER_CORRECT_INFO;
                }
            });
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_gift_certificate_form, container, false);

            // Either lookup may find nothing, for example when the lists have changed since the
            // arguments were written; the view then keeps the layout's own content for that part.
            _certificateItem = LpBackend.Instance.GiftCertificateItems.FirstOrDefault(item => item.Id == Arguments.GetInt(Consts.ItemId));
            _certificateImage = LpBackend.Instance.GiftCertificateImages.FirstOrDefault(image => image.Id == Arguments.GetInt(Consts.ImageId));

            // The preview is only shown once its image is loaded; otherwise the image view keeps
            // whatever the layout gives it.
            if (_certificateImage != null && _certificateImage.PreviewImage != null && _certificateImage.PreviewImage.IsLoaded())
            {
                (Activity as BaseActivity)?.LoadImage(view.FindViewById<ImageView>(Resource.Id.certificate_image), _certificateImage.PreviewImage.Image, Consts.ImageTypesToLoad.ImageView);
            }
            if (_certificateItem != null)
            {
                view.FindViewById<TextView>(Resource.Id.gift_name).Text = _certificateItem.Name;
                view.FindViewById<TextView>(Resource.Id.gift_description).Text = _certificateItem.Description;
                view.FindViewById<TextView>(Resource.Id.gift_price).Text = I18N.GIFT_CERTIFICATE_PRICE_HEADER + ": " + _certificateItem.GetPriceToShow();
            }

            view.FindViewById<TextView>(Resource.Id.user_email_header).Text = I18N.GIFT_CERTIFICATE_ENTER_YOUR_EMAIL;
            _emailInput = view.FindViewById<EditText>(Resource.Id.user_email_input);
            _emailInput.Hint = I18N.GIFT_CERTIFICATE_YOUR_EMAIL_PLACEHOLDER;
            // The e-mail passed to Show prefills the field, and the user can edit it before
            // paying.
            _emailInput.Text = Arguments.GetString(Consts.Email);

            var payButton = view.FindViewById<Button>(Resource.Id.pay_button);
            payButton.Text = I18N.PAY;
            payButton.Click += (sender, args) => Pay();

            return view;
        }

        private void Pay()
        {
            var email = (_emailInput.Text ?? "").Trim();
            // The address is checked before the item and image, so a bad address is reported even
            // when those lookups failed.
            if (!LpBackendUtils.IsEmailCorrect(email))
            {
                LpBackend.Instance.Frontend.OnIncorrectEmailOnGiftCertificateFormScreen();
                return;
            }
            // Without both objects no payment model can be built, and the tap does nothing.
            if (_certificateItem == null || _certificateImage == null)
            {
                return;
            }

            _emailInput.Error = null;
            LpBackend.Instance.Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
            // The payment model is stored on the engine before the task is scheduled; the model
            // carries the item's price with the two ids and the address.
            Engine.Instance.PaymentProcessingModel = new CertificatePaymentModel(_certificateItem.Id, _certificateImage.Id, email, _certificateItem.Price);
            Engine.ScheduleTaskImmediately(new GetBoundBankCardsTask());
        }
    }
}
